using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using FensaVel.UI;
using GameServer;
using IxdeZo.Data;
using IxdeZo.Lua;
using IxdeZo.Role;
using IxdeZo.Skill;
using IxdeZo.Stage;
using LitJson;
using UnityEngine;
using Xunit;

namespace IxdeZo.Tests
{
    public class HeroTests
    {
        [Fact]
        public void FightPowerSumsItsFivePartsAndAChangedPartCastsColouredLines()
        {
            using (var game = new Game())
            {
                var hero = NewHero(game, "ShortPopUpWindow");
                MessageManager.Instance.CastEvent("TotalPower", "RefreshAll");
                Assert.Equal(EquipManager.Instance.GetPoint(hero.FinalAttribute) + 3 * 175 + GeniusManager.Instance.GetCurrentGeniusFightPower()
                    + PetManager.Instance.GetAllPetsFightPower() + JewelManager.Instance.GetFightPower(), (int)hero.TotalPower);
                hero.AddExp(100);
                int before = hero.TotalPower;
                var data = new Events("Data");
                hero.AddAttri(FLAttri.Strength, 5);
                hero.ConfirmUnsavedAttri();
                var lines = (List<string>)data.Last("TotalPowerChange")["newValue"];
                Assert.Equal(Localization.Get("heroPower") + ":  [00FF00FF]+" + (hero.TotalPower - before), lines[0]);
                Assert.Equal(AttributeUIUtil.GetSLAttriString(SLAttri.HP) + ":  [00FF00FF]+25", lines[1]);
                Assert.Same(lines, Opened("ShortPopUpWindow")["MessageList"]);
                // A part that did not move sends no lines.
                data.Clear();
                MessageManager.Instance.CastEvent("TotalPower", "Skill");
                Assert.Null(data.Last("TotalPowerChange"));
            }
        }

        [Fact]
        public void SkillsLevelUpWithHonourResetGainAndGoIntoSlots()
        {
            using (var game = new Game())
            {
                var hero = NewHero(game);
                Assert.Equal(new[] { 1, 2, 3, 4 }, SkillManager.Instance.GetHeroAllSkillList(HeroType.Warrior).Select(s => s.Id));
                Assert.Equal(new[] { 1, 2, 3 }, new[] { 1, 2, 3 }.Select(i => hero.SkillSlotInfo[i].Id));
                var skill = hero.SkillSlotInfo[1];
                Assert.False(skill.CanLevelUp);
                hero.CurrentHonour = 200;
                skill.LevelUp();
                skill.LevelUp();
                Assert.Equal(3, (int)skill.CurrentLevel);
                Assert.Equal(50, (int)hero.CurrentHonour);
                Assert.False(skill.CanLevelUp);
                Assert.Equal(3, LocalSaveDataManager.Instance.LoadHeroDataList<SkillSaveData>("_SkillSaveData").Find(s => s.ID == 1).CurrentLevel);
                Uploaded(game, "heroSkillData", u => J.S(u, "SkillData").Contains("\"CurrentLevel\":3"));
                hero.ResetAllSkill();
                Assert.Equal(1, (int)skill.CurrentLevel);
                Assert.Equal(200, (int)hero.CurrentHonour);

                var blink = SkillManager.Instance.AllSkillList.Find(s => s.Id == 4).GetCopy();
                hero.GainSkill(blink);
                hero.GainSkill(blink.GetCopy());
                Assert.Equal(4, hero.SkillList.Count);
                hero.EquipSkill(2, blink);
                Assert.Same(blink, hero.SkillSlotInfo[2]);
                Assert.True(blink.IsSelect);
                Assert.False(hero.SkillList.Find(s => s.Id == 2).IsSelect);
                Uploaded(game, "heroSkillData", u => J.S(u, "SkillSlotData").Contains("\"SkillID\":4"));
            }
        }

        [Fact]
        public void EquipmentIsWornRolledForgedMeltedAndScoredAndTheBagFillsAndGrows()
        {
            using (var game = new Game())
            {
                var hero = NewHero(game);
                var em = EquipManager.Instance;
                var weapon = em.CreateEquip(7, EquipColor.Blue, true, EquipPos.Weapon);
                Assert.Equal(5, weapon.QualityLevel);
                Assert.Equal(EquipColor.Blue, weapon.EquipColor);
                Assert.InRange(weapon.ColorAttribute.Strength, 21 * 1.549f, 21 * 1.651f);
                Assert.Equal(43, em.GetPoint(new SLAttribute { HP = 100, PhyAttack = 10, Critical = 5, Arp = 2 }));

                // Wearing makes the jewel set in the weapon slot count; taking off stops it.
                int slot = (int)EquipPos.Weapon + 1;
                JewelManager.Instance.EquipedJewelList[1] = -slot;
                hero.AddNewEquipToBag(weapon);
                hero.WearEquip(weapon);
                Assert.Same(weapon, hero.EquipedList[EquipPos.Weapon]);
                Assert.DoesNotContain(weapon, hero.BagEquipList);
                Assert.Equal(slot, (int)JewelManager.Instance.EquipedJewelList[1]);
                Assert.Equal(50, (int)FightPowerAccountManager.Instance.PowerFromJewel);
                hero.GetOffEquip(EquipPos.Weapon);
                Assert.Null(hero.EquipedList[EquipPos.Weapon]);
                Assert.Contains(weapon, hero.BagEquipList);
                Assert.Equal(-slot, (int)JewelManager.Instance.EquipedJewelList[1]);

                GameSetting.Instance.EquipAutoSellData[EquipColor.White] = true;
                var white = em.CreateEquip(1, EquipColor.White);
                hero.AddNewEquipToBag(white);
                Assert.DoesNotContain(white, hero.BagEquipList);
                Assert.Equal(white.SellPrice, (int)hero.Gold);
                while (!hero.IsBagFull)
                    hero.AddNewEquipToBag(em.CreateEquip(1, EquipColor.Green), false);
                var extra = em.CreateEquip(1, EquipColor.Green);
                hero.AddNewEquipToBag(extra);
                Assert.DoesNotContain(extra, hero.BagEquipList);
                hero.Diamond = 500;
                hero.EnlargeBagCap();
                Assert.Equal(60, (int)hero.BagCapacity);
                Uploaded(game, "heroCommonData", u => J.S(u, "BagCapacity") == "60" && J.S(u, "Diamond") == "400");

                for (int i = 1; i <= 3; i++)
                    Assert.Same(em.CreateEquipToMake(i).EquipToMake, hero.MakeEquipList[i]);
                string costs = string.Join(",", new[] { 1, 2, 3 }.Select(i => (int)hero.MakeEquipMeltCost[i]));
                Assert.All(costs.Split(','), c => Assert.Contains(c, new[] { "50", "100", "200" }));
                Uploaded(game, "heroEquipData", u => J.S(u, "ForgeCostData") == costs);

                // With a chance of 1 every melted white piece gives a green copy.
                em.NewEquipChanceDic[EquipColor.White] = 1f;
                UnityEngine.Random.InitState(7);
                var melt = Enumerable.Range(0, 200).Select(i => em.CreateEquip(1, EquipColor.White)).ToList();
                int meltValue = hero.MeltValue;
                var copies = em.MeltSomeEquip(melt);
                Assert.Equal(meltValue + em.GetTotalMeltValue(melt), (int)hero.MeltValue);
                Assert.Equal(200, copies.Count);
                Assert.All(copies, c => Assert.Equal(EquipColor.Green, c.EquipColor));
            }
        }

        [Fact]
        public void ItemsAreCountedAndTheResetCardsResetPointsAndSkills()
        {
            using (var game = new Game())
            {
                var hero = NewHero(game);
                var im = ItemManager.Instance;
                Assert.Equal("属性重置卡", im.GetItemInfoByID(17).Name);
                im.AddItemByID(17, 2);
                im.AddItemByID(18, 1);
                Assert.Equal(2, im.GetItemNumById(17));
                hero.AddExp(300);
                hero.AddAttri(FLAttri.Strength, 10);
                hero.ConfirmUnsavedAttri();
                im.UseItem(17, 1);
                Assert.Equal(10, (int)hero.LeftAttribute);
                Assert.Equal(0f, hero.UserBaseFLAttribute.CountTotal());
                hero.CurrentHonour = 50;
                hero.SkillSlotInfo[1].LevelUp();
                im.UseItem(im.GetItemInfoByID(18));
                Assert.Equal(1, (int)hero.SkillSlotInfo[1].CurrentLevel);
                Assert.Equal(50, (int)hero.CurrentHonour);
                Assert.Equal(1, im.GetItemNumById(17));
                Assert.Equal(0, im.GetItemNumById(18));
                Uploaded(game, "heroItemData", u => J.S(u, "ItemData").Contains("17#1,18#0"));
            }
        }

        [Fact]
        public void OutfitsAreWornAndTakenOffAndRaiseTheFinalAttributes()
        {
            using (var game = new Game())
            {
                var hero = NewHero(game);
                var wing = FashionManager.Instance.GetFashionCopy(1);
                var belt = FashionManager.Instance.GetFashionCopy(2);
                hero.AddNewFashionToBag(wing);
                hero.AddNewFashionToBag(belt);
                hero.UpdateFinalAttribute();
                float hp = hero.FinalAttribute.HP;
                Assert.Equal(hp, hero.MaxHP);
                hero.WearFashion(wing);
                hero.WearFashion(belt);
                Assert.Same(wing, hero.BodyFashionList[FashionPos.Wing]);
                Assert.Empty(hero.BagFashionList);
                Assert.Equal(hp * 1.15, hero.MaxHP, 2);
                Assert.Equal(hero.FinalAttribute.PhyAttack * 1.05, hero.Attack, 2);
                hero.GetOffFashion(FashionPos.Belt);
                Assert.Equal(hp * 1.1, hero.MaxHP, 2);
                Assert.Contains(belt, hero.BagFashionList);
                Uploaded(game, "heroFashionData", u => J.S(u, "WearFashionData").Contains("\"FashionId\":1") && !J.S(u, "WearFashionData").Contains("\"FashionId\":2"));
            }
        }

        [Fact]
        public void TalentsUnlockLevelAndEquipAndTheDrawStoreDraws()
        {
            using (var game = new Game())
            {
                var hero = NewHero(game);
                var genius = GeniusManager.Instance.AllGeniusList.Find(t => t.Id == 1).GetCopy();
                Assert.False(genius.IsLevelUpAvailable);
                hero.GainGeniusFrag(1, 20);
                Assert.True(genius.IsLevelUpAvailable);
                hero.GainNewGenius(genius);
                genius.LevelUp();
                Assert.Equal(2, (int)genius.CurrentLevel);
                Assert.Equal(5, (int)hero.GeniusFragList[1]);
                Assert.False(genius.IsLevelUpAvailable);
                hero.EquipGenius(1, genius);
                Assert.Equal(200, (int)FightPowerAccountManager.Instance.PowerFromGenius);
                Uploaded(game, "heroGeniusData", u => J.S(u, "GeniusSlotData").Contains("\"GeniusID\":1"));

                var store = GeniusStoreManager.Instance;
                int frags = Frags(hero);
                store.SilverOnce();
                store.SilverTence();
                Assert.Equal(10, store.CurrentRewardList.Count);
                Assert.Equal(frags + 11, Frags(hero));
                // The eleventh gold draw is a sure talent.
                store.GoldOnceTimes = 10;
                store.IsTodayFree = true;
                store.GoldOnce();
                var talent = store.CurrentRewardList.Single();
                Assert.Equal(CommonRewardType.Genius, talent.RewardType);
                Assert.True(hero.GeniusList.Exists(g => g.Id == talent.RewardID && g.IsUnlocked));
                Assert.All(hero.GeniusFragList.Values, n => Assert.True(n >= 0));
                Assert.False(store.IsTodayFree);
                Assert.Equal(11, (int)store.GoldOnceTimes);
                game.Until(() => J.S(game.Server.GetUpload(hero.HeroUUID, "recordDrawing"), "DrawingKey") == "GoldOnce");
                // The first two ten-draws hold the hero's super talent; later ones move the luck weight.
                store.GoldTence();
                Assert.Contains(store.CurrentRewardList, r => GeniusManager.Instance.PhysicalSuperGeniusId.Contains(r.RewardID) && r.RewardType == CommonRewardType.Genius);
                store.GoldTence();
                store.GoldTence();
                var saved = LocalSaveDataManager.Instance.LoadHeroData<GeniusStoreSaveData>("_GeniusStoreData");
                Assert.Equal(3, saved.GoldTenceTimes);
                Assert.Equal(store.CheckResult(store.CurrentRewardList) ? 0 : (int)UniData.Instance.GoldTenceLuckWeightDelta, saved.GoldTenceLuckWeight);

                hero.CurMaxStage = 6;
                game.Server.Push("needRefreshCommonData");
                game.Until(() => store.IsTodayFree);
                var btn = new GameObject("draw");
                GameObject drawn = null;
                store.CallServer(b => drawn = b, btn);
                game.Until(() => drawn == btn);
            }
        }

        [Fact]
        public void RefineLevelsQuicklyAndRanksUpTheWornSlots()
        {
            using (var game = new Game())
            {
                var hero = NewHero(game);
                var weapon = EquipManager.Instance.CreateEquip(1, EquipColor.White, true, EquipPos.Weapon);
                hero.AddNewEquipToBag(weapon);
                hero.WearEquip(weapon);
                var refine = hero.PosRefineData[EquipPos.Weapon];
                Assert.False(refine.CanLevelUp);
                hero.Gold = 10000;
                var data = new Events("Data");
                hero.RefineLevelUp(EquipPos.Weapon);
                Assert.Equal(1, refine.CurLevel);
                hero.QuickRefine();
                Assert.Equal(10, refine.CurLevel);
                Assert.Equal(9, (int)data.Last("QuickRefine")["newValue"]);
                Assert.Equal(10000 - 100 * 55, (int)hero.Gold);
                Assert.Equal(0, hero.PosRefineData[EquipPos.Helmet].CurLevel);
                float attack = hero.FinalAttribute.PhyAttack;
                hero.RefineRankUp(EquipPos.Weapon);
                Assert.Equal(1, refine.CurRank);
                Assert.False(refine.ReachMaxLevel);
                Assert.Equal(attack + 10 * 3, hero.FinalAttribute.PhyAttack, 2);
                Uploaded(game, "heroRefineData", u => u.AsArray().Any(r => J.S(r, "Position") == "Weapon" && J.S(r, "CurrentLevel") == "10" && J.S(r, "CurrentRank") == "1"));
            }
        }

        [Fact]
        public void AttributePointsAreAddedTakenBackRecommendedConfirmedAndReset()
        {
            using (var game = new Game())
            {
                var hero = NewHero(game);
                hero.AddExp(300);
                hero.AddAttri(FLAttri.Strength, 4);
                hero.AddAttri(FLAttri.Stamina, 20);
                hero.MinusAttri(FLAttri.Strength, 1);
                hero.MinusAttri(FLAttri.Strength, 5);
                Assert.Equal(7, (int)hero.LeftAttribute);
                Assert.Equal(3f, hero.UnSavedAttribute.Strength);
                hero.RecomAddAttri();
                Assert.Equal(0, (int)hero.LeftAttribute);
                Assert.Equal(new HeroRecomGrowInfo(LocalData.Instance.HeroAttriRecomDataList[0]).GetRecomAttri(10), hero.UnSavedAttribute);
                var recommended = hero.UnSavedAttribute;
                hero.ConfirmUnsavedAttri();
                Assert.Equal(recommended, hero.UserBaseFLAttribute);
                Assert.Equal(0, (int)hero.UnSavedAttriNum);
                Assert.Equal(recommended.Strength, LocalSaveDataManager.Instance.LoadHeroData<UserAttriSaveData>("_UserAttriSaveData").Strength);
                Uploaded(game, "heroAttriData", u => N(u, "Strength") == recommended.Strength);

                // The reset card with a point still pending gives the level's pool once.
                hero.AddExp(300);
                hero.AddAttri(FLAttri.Luck, 1);
                ItemManager.Instance.AddItemByID(17, 1);
                ItemManager.Instance.UseItem(17, 1);
                Assert.Equal(15, (int)hero.LeftAttribute + (int)hero.UnSavedAttriNum);
                Assert.Equal(0f, hero.UserBaseFLAttribute.CountTotal() + hero.UnSavedAttribute.CountTotal());
            }
        }

        [Fact]
        public void ExperienceRaisesLevelsUpToTheCapAndCurrencySettersCastAndSave()
        {
            using (var game = new Game())
            {
                var hero = NewHero(game);
                var data = new Events("Data");
                var antiCheat = new Events("AntiCheat");
                hero.AddExp(350);
                Assert.Equal(3, (int)hero.CurLevel);
                Assert.Equal(50f, (float)hero.CurExp);
                Assert.Equal(10, (int)hero.LeftAttribute);
                Assert.Equal(2, data.Count(e => e.Key == "LevelUp"));
                hero.AddExp(1000000);
                hero.AddExp(10);
                Assert.Equal(100, (int)hero.CurLevel);
                Assert.Equal(9999f, (float)hero.CurExp);
                Assert.True(hero.ReachCurMaxLevel);
                Assert.Equal(99 * 5, (int)hero.LeftAttribute);

                hero.Gold = 123;
                hero.Diamond = 45;
                hero.CurrentHonour = 6;
                hero.TotalHonour = 7;
                hero.MeltValue = 8;
                hero.FriendCoin = 9;
                Assert.Equal(new[] { "123", "45", "6", "7", "8", "9" },
                    new[] { "Gold", "Diamond", "CurrentHonourChange", "TotalHonourChange", "Melt", "FriendCoin" }.Select(k => data.Last(k)["newValue"].ToString()));
                Assert.NotNull(antiCheat.Last("PreChangeDiamond"));
                Assert.Equal(45, LocalSaveDataManager.Instance.LoadHeroData<HeroCommonSaveData>("_CommonSaveData").Diamond);
                Uploaded(game, "heroCommonData", u => new[] { "Gold", "Diamond", "CurrentHonour", "TotalHonour", "MeltValue", "FriendCoin", "CurLevel" }
                    .Select(k => N(u, k)).SequenceEqual(new double[] { 123, 45, 6, 7, 8, 9, 100 }));
            }
        }

        [Fact]
        public void AdvancementWaitsForItsTasksAndRebirthResetsTheHeroAndLogsOut()
        {
            using (var game = new Game())
            {
                var hero = NewHero(game, "ShortPopUpWindow", "NormalMessagePopup");
                var received = new List<string>();
                game.Server.Log = line => { lock (received) received.Add(line); };
                var um = UpgradeManager.Instance;
                um.currentLevel = um.MaxLevel;
                um.GoUpgrade();
                Assert.Equal(Localization.Get("reachMaxLevel"), Message());
                um.currentLevel = 0;
                um.GoUpgrade();
                Assert.Equal(Localization.Get("unfinishTask"), Message());
                Assert.Equal(0, (int)um.currentLevel);

                hero.CurMaxStage = 10;
                hero.AddExp(19000);
                um.RefreshData();
                um.GoUpgrade();
                Assert.Equal(1, (int)um.currentLevel);
                Assert.True(MMUIManager.Instance.IsWindowOpen("UpgradePopup"));

                hero.CurMaxStage = 20;
                hero.AddExp(59000);
                hero.Gold = 3000000;
                um.RefreshData();
                um.GoUpgrade();
                Assert.Equal(1, (int)um.currentLevel);
                int diamond = hero.Diamond;
                ((Action)Opened("NormalMessagePopup")["action_yes"])();
                Assert.Equal(1, (int)um.ReBornLevel);
                // Gold above every row of rebirth level 1 takes that level's last row.
                Assert.Equal(diamond + 400, (int)hero.Diamond);
                Assert.Equal(0f, (float)hero.Gold);
                Assert.Equal(1, (int)hero.CurLevel);
                Assert.Equal(100, (int)hero.LeftAttribute);
                Assert.Contains(hero.GeniusList, g => g.QualityLevel == 3 && g.GeniusOccupationType == GeniusOccupationType.Physical);
                // The server keeps the reset hero, and its reply logs the hero out and signs in again.
                game.Until(() => { lock (received) return received.Contains("<- logout") && received.Contains("<- login"); });
                Assert.Equal(1, N(game.Server.GetUpload(hero.HeroUUID, "heroCommonData"), "CurLevel"));
            }
        }

        [Fact]
        public void MonstersAreBuiltScaledAndRewardAndADungeonDropsAndCopiesItsBoss()
        {
            using (var game = new Game())
            {
                var hero = NewHero(game);
                var master = MonsterManager.Instance.MonsterList.Find(m => m.ID == 1);
                Assert.Equal(12f, master.FLAttribute.Strength);
                Assert.Equal(0.05f, master.EquipDropChance[EquipColor.White]);
                Assert.Equal(1, master.MyGeniusList.Cast<GeniusInfo>().Single().Id);
                Assert.Equal(master.SLAttribute.HP + 50, master.MaxHP);
                var monster = master.GetCopy();
                monster.SetLevel(10);
                monster.SetAttribute(master.FLAttribute, 2f, 3f, 4f, HeroType.Mage);
                Assert.Equal(new[] { 36f, 12f, 24f }, new[] { monster.FLAttribute.Strength, monster.FLAttribute.Stamina, monster.FLAttribute.Intelligence });
                Assert.Equal(DamageType.MagicDamage, monster.DamageType);
                Assert.Equal(12f, master.FLAttribute.Strength);
                monster.SetRandomScale();
                Assert.InRange(monster.ScaleValue, 0.85f, 1.15f);
                monster.SetModelName("Monster_1_1");
                monster.SetBossScale();
                Assert.Equal(1.8f, monster.ScaleValue);

                monster.SetRatio(2, 3);
                monster.EquipDropChance = new Dictionary<EquipColor, float> { { EquipColor.Gold, 1f } };
                StageManager.Instance.Refresh();
                var stage = new Events("Stage");
                var drop = monster.OnKilled();
                Assert.Equal(EquipColor.Gold, drop.EquipColor);
                Assert.Contains(drop, hero.BagEquipList);
                Assert.Equal((10 + 9 * 2) * 3, (float)hero.CurExp);
                Assert.Equal((5 + 9) * 2, (float)hero.Gold);
                Assert.NotNull(stage.Last("NormalMonsterKill"));

                var dungeon = DungeonManager.Instance.AllDungeonList[1];
                Assert.Equal(0.5f, dungeon.ItemDropChanceDic[ItemManager.Instance.GetItemInfoByID(20)]);
                var boss = dungeon.GetDungeonBoss();
                Assert.Equal(20, boss.RoleLevel);
                Assert.All(boss.MySkillList.OfType<MonsterSkillInfo>(), s => Assert.Equal(20, s.SkillLevel));
                Assert.All(MonsterManager.Instance.MonsterList.Find(m => m.ID == 4).MySkillList.OfType<MonsterSkillInfo>(), s => Assert.Equal(1, s.SkillLevel));
            }
        }

        [Fact]
        public void TheMainHerosDamageCountsForPvpAndTheGuildBoss()
        {
            using (var game = new Game())
            {
                NewHero(game);
                var data = new Events("Data");
                var shell = StageShell.Instance;
                shell.m_FightingPVPEnemey = true;
                Hit(new Hero { IsMainHero = true }, 120);
                Assert.Equal(120, data.Last("PvpDamageAccount")["newValue"]);
                shell.m_FightingPVPEnemey = false;
                shell.m_FightingGuildBoss = true;
                long count = GuildDataManager.Instance.FightDamageCount;
                Hit(new Hero { IsMainHero = true }, 80);
                Hit(new Hero { IsMainHero = false }, 50);
                Assert.Equal(count + 80, GuildDataManager.Instance.FightDamageCount);
                Assert.Single(data, e => e.Key == "PvpDamageAccount");
            }
        }

        [Fact]
        public void ASkillInBattleStartsItsCooldownAndHoldsItsTriggers()
        {
            using (var game = new Game())
            {
                var hero = NewHero(game);
                var state = new RoleSkillData();
                state.Init(hero.SkillSlotInfo[1]);
                Assert.Equal(1.5f, state.SkillCDRemain);
                state.CDRatio = 0.5f;
                Assert.Equal(3f, state.SkillCDInGame);
                Assert.True(state.IsAbleToTrigger);
                Assert.False(state.RefreshFlag75 || state.RefreshFlag50 || state.RefreshFlag25 || state.RefreshFlag80 || state.RefreshFlag40);
                var combo = new RoleSkillData();
                combo.Init(MonsterSkillManager.Instance.MSkillDic[50]);
                Assert.Equal(20f, combo.SkillCDRemain);
            }
        }

        [Fact]
        public void OfflineMinutesPayGoldExperienceAndEquipmentAtSelectAndRefreshAndFastFightPays()
        {
            var server = GameServerHost.Start();
            string folder = Game.NewDataFolder();
            var first = new Game(server, folder);
            string uuid = NewHero(first).HeroUUID;
            LocalCacheDataManager.Instance.SaveImmediately();
            ServerManager.Instance.Close();
            PlayerPrefs.Save();
            first.Until(() => !ServerManager.Instance.EDWebSocket.IsOpen);
            using (var game = new Game(server, folder))
            {
                game.Start("hero");
                Capture("OfflineBonusPopup");
                lock (server.Store) server.Store.Heroes[uuid].LastTime -= 3600;
                var hero = game.SelectHero();
                var bonus = OfflineBonusManager.Instance.CachedOfflineBonus;
                Assert.InRange(bonus.totalMin, 59.9f, 61f);
                Assert.Equal(1, bonus.hour);
                Assert.Equal(bonus.Gold, (int)hero.Gold);
                Assert.InRange(bonus.Gold, 150 * 59.9, 150 * 61);
                Assert.Equal(10, (int)hero.CurLevel);
                Assert.Equal(Math.Min(bonus.EquipList.Count, 50), hero.BagEquipList.Count);
                Assert.False(MMUIManager.Instance.IsWindowOpen("OfflineBonusPopup"));

                game.Frames(10);
                System.Threading.Thread.Sleep(200);
                float gold = hero.Gold;
                lock (server.Store) server.Store.Heroes[uuid].LastTime -= 1800;
                var refresh = new JsonData();
                refresh["myUUID"] = uuid;
                ServerManager.Instance.Send("refresh", refresh, "refresh");
                game.Until(() => MMUIManager.Instance.IsWindowOpen("OfflineBonusPopup"));
                Assert.Same(OfflineBonusManager.Instance.CachedOfflineBonus, Opened("OfflineBonusPopup")["BonusData"]);
                Assert.Equal(Localization.Get("offlineBonus"), Opened("OfflineBonusPopup")["Title"]);
                Assert.InRange(hero.Gold - gold, 150 * 29.9, 150 * 31);

                gold = hero.Gold;
                OfflineBonusManager.Instance.GetFastFightBonus();
                Assert.Equal(gold + 150 * 120, (float)hero.Gold);
                Assert.Equal(Localization.Get("fastFightBonus"), Opened("OfflineBonusPopup")["Title"]);
                Assert.Equal(1, (int)GameStatisticsData.Instance.TotalFastFightNum);
            }
        }

        #region helpers
        /// <summary>Starts the game, lets the named Lua-scripted windows keep what they are opened with, and creates a warrior.</summary>
        private static HeroInfo NewHero(Game game, params string[] windows)
        {
            game.Start("hero");
            Capture(windows);
            return game.CreateHero(HeroType.Warrior, "hero");
        }

        /// <summary>Scripts the windows in Lua so each keeps the Hashtable of its last open (they have no view of their own).</summary>
        private static void Capture(params string[] windows)
        {
            foreach (string w in windows)
                LuaBehavManager.Instance.SharedLuaEnv.DoString(w + " = { OnOpen = function(h) " + w + ".Hash = h end }");
        }

        private static Hashtable Opened(string window)
        {
            return LuaBehavManager.Instance.SharedLuaEnv.Global.GetInPath<Hashtable>(window + ".Hash");
        }

        private static string Message()
        {
            return ((List<string>)Opened("ShortPopUpWindow")["MessageList"]).Single();
        }

        /// <summary>Lets the five-second upload cache pass, then waits until the server holds an upload that passes the check.</summary>
        private static JsonNode Uploaded(Game game, string eventName, Func<JsonNode, bool> check)
        {
            JsonNode up = null;
            game.Frames(300);
            game.Until(() => (up = game.Server.GetUpload(User.Me.CurHero.HeroUUID, eventName)) != null && check(up));
            return up;
        }

        private static double N(JsonNode node, string key)
        {
            return double.Parse(J.S(node, key), System.Globalization.CultureInfo.InvariantCulture);
        }

        private static int Frags(HeroInfo hero)
        {
            return hero.GeniusFragList.Values.Sum(n => (int)n);
        }

        private static void Hit(Hero source, int damage)
        {
            MessageManager.Instance.CastEvent("Stage", "NewCombatLog", MMUIHelper.Hash("newValue", new CombatLog(source, null, damage)));
        }

        /// <summary>Every event cast on a channel from now on.</summary>
        private sealed class Events : List<KeyValuePair<string, Hashtable>>
        {
            public Events(string channel)
            {
                MessageManager.Instance.AddListener((key, hash) => Add(new KeyValuePair<string, Hashtable>(key, hash)), channel);
            }

            public Hashtable Last(string key)
            {
                return this.LastOrDefault(e => e.Key == key).Value;
            }
        }
        #endregion
    }
}
