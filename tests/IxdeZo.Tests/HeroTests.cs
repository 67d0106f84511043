/*
 * Checks the hero's systems by running the game against the in-process server through Game: fight
 * power, skills, equipment, items, outfits, talents, refining, attribute points, levels and
 * currencies, advancement and rebirth, monsters, damage counting, skill cooldowns and offline pay.
 * Most tests go through Play, which boots a fresh game, scripts the named windows in Lua to keep
 * their last open hashtable, creates a warrior and runs the body. Events collects every cast on a
 * channel. Uploaded lets the five-second upload cache pass and then waits until the server's copy
 * passes a check. Several tests restart in a new data folder to show that state comes back from
 * the server rather than from local saves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using FensaVel.UI;
using GameServer;
using IxdeZo.Data;
using IxdeZo.Lua;
using IxdeZo.Role;
using IxdeZo.Skill;
using IxdeZo.Stage;
using UnityEngine;
using Xunit;

namespace IxdeZo.Tests;

public class HeroTests
{
    [Fact]
    public void FightPowerSumsFivePartsAndAChangeCastsColouredLines() => Play((game, hero) =>
    {
        // RefreshAll recomputes every part, so the total can be checked against the five sources.
        MessageManager.Instance.CastEvent("TotalPower", "RefreshAll");
        // 3 * 175 is the skill part for the three slotted level-1 skills, the same value
        // PowerFromSkill shows after the reset in the skill test.
        Assert.Equal(EquipManager.Instance.GetPoint(hero.FinalAttribute) + 3 * 175 + GeniusManager.Instance.GetCurrentGeniusFightPower()
            + PetManager.Instance.GetAllPetsFightPower() + JewelManager.Instance.GetFightPower(), (int)hero.TotalPower);
        // Experience is added first so that there are points to spend.
        hero.AddExp(100);
        int before = hero.TotalPower;
        var data = new Events("Data");
        hero.AddAttri(FLAttri.Strength, 5);
        hero.ConfirmUnsavedAttri();
        // The first coloured line holds the power gain. The second holds HP +25 from 5 strength.
        var lines = (List<string>)data.Last("TotalPowerChange")["newValue"];
        Assert.Equal(Localization.Get("heroPower") + ":  [00FF00FF]+" + (hero.TotalPower - before), lines[0]);
        Assert.Equal(AttributeUIUtil.GetSLAttriString(SLAttri.HP) + ":  [00FF00FF]+25", lines[1]);
        // The same list object is what ShortPopUpWindow opens with.
        Assert.Same(lines, Opened("ShortPopUpWindow")["MessageList"]);
        data.Clear();
        MessageManager.Instance.CastEvent("TotalPower", "Skill");
        Assert.Null(data.Last("TotalPowerChange")); // an unmoved part sends nothing
    }, "ShortPopUpWindow");

    [Fact]
    public void SkillsLevelUpWithHonourResetGainAndGoIntoSlots() => Play((game, hero) =>
    {
        // A warrior owns skills 1 to 4, and slots 1 to 3 start with skills 1, 2 and 3.
        Assert.Equal(new[] { 1, 2, 3, 4 }, SkillManager.Instance.GetHeroAllSkillList(HeroType.Warrior).Select(s => s.Id));
        Assert.Equal(new[] { 1, 2, 3 }, new[] { 1, 2, 3 }.Select(i => hero.SkillSlotInfo[i].Id));
        var skill = hero.SkillSlotInfo[1];
        Assert.False(skill.CanLevelUp);
        hero.CurrentHonour = 200;
        skill.LevelUp();
        skill.LevelUp();
        // Two level-ups from 200 honour leave 50, so the two cost 150 together, and 50 is not
        // enough for the next.
        Assert.Equal((3, 50, false), ((int)skill.CurrentLevel, (int)hero.CurrentHonour, skill.CanLevelUp));
        Uploaded(game, "heroSkillData", u => J.S(u, "SkillData").Contains("\"CurrentLevel\":3"));
        hero.ResetAllSkill();
        // The reset refunds all honour and drops the skill back to level 1, which brings the skill
        // power back to 3 * 175.
        Assert.Equal((1, 200, 3 * 175), ((int)skill.CurrentLevel, (int)hero.CurrentHonour, (int)FightPowerAccountManager.Instance.PowerFromSkill));
        Uploaded(game, "heroSkillData", u => !J.S(u, "SkillData").Contains("\"CurrentLevel\":3"));
        // In a new folder the reset levels and honour come from the uploaded skill data.
        hero = game.Restart("hero", Game.NewDataFolder()).SelectHero();
        Assert.Equal((1, 200), ((int)hero.SkillSlotInfo[1].CurrentLevel, (int)hero.CurrentHonour));

        var blink = SkillManager.Instance.AllSkillList.Find(s => s.Id == 4).GetCopy();
        hero.GainSkill(blink);
        // A second copy of the same skill is not added, so SkillList still holds 4.
        hero.GainSkill(blink.GetCopy());
        hero.EquipSkill(2, blink);
        // Equipping skill 4 into slot 2 replaces skill 2, which becomes unselected.
        Assert.Equal((4, blink, true, false), (hero.SkillList.Count, hero.SkillSlotInfo[2], blink.IsSelect, hero.SkillList.Find(s => s.Id == 2).IsSelect));
        Uploaded(game, "heroSkillData", u => J.S(u, "SkillSlotData").Contains("\"SkillID\":4"));
    });

    [Fact]
    public void EquipmentIsWornRolledForgedMeltedScoredAndBagged() => Play((game, hero) =>
    {
        var em = EquipManager.Instance;
        var weapon = em.CreateEquip(7, EquipColor.Blue, true, EquipPos.Weapon);
        Assert.Equal((5, EquipColor.Blue), (weapon.QualityLevel, weapon.EquipColor));
        float ratio = em.ColorAttriRatioDic[EquipColor.Blue], strength = em.ColorAttriDic[5].Strength;
        // The colour roll stays within ±0.051 of the Blue ratio times the base strength of quality
        // 5.
        Assert.InRange(weapon.ColorAttribute.Strength, strength * (ratio - 0.051f), strength * (ratio + 0.051f));
        // GetPoint scores any attribute set, and this one scores 43.
        Assert.Equal(43, em.GetPoint(new SLAttribute { HP = 100, PhyAttack = 10, Critical = 5, Arp = 2 }));

        // The jewel set in the weapon slot counts while a weapon is worn.
        var jewels = JewelManager.Instance.EquipedJewelList;
        int slot = (int)EquipPos.Weapon + 1;
        // A negative jewel slot means the jewel is set for a slot with nothing worn. Wearing makes
        // it positive and adds 50 power, and taking the weapon off makes it negative again.
        jewels[1] = -slot;
        hero.AddNewEquipToBag(weapon);
        hero.WearEquip(weapon);
        Assert.Equal((weapon, false, slot, 50), (hero.EquipedList[EquipPos.Weapon], hero.BagEquipList.Contains(weapon), (int)jewels[1], (int)FightPowerAccountManager.Instance.PowerFromJewel));
        hero.GetOffEquip(EquipPos.Weapon);
        Assert.Equal((null, true, -slot), (hero.EquipedList[EquipPos.Weapon], hero.BagEquipList.Contains(weapon), (int)jewels[1]));

        GameSetting.Instance.EquipAutoSellData[EquipColor.White] = true;
        var white = em.CreateEquip(1, EquipColor.White);
        hero.AddNewEquipToBag(white);
        // With auto-sell on for white, the piece never enters the bag and its price is the hero's
        // whole gold.
        Assert.Equal((false, white.SellPrice), (hero.BagEquipList.Contains(white), (int)hero.Gold));
        while (!hero.IsBagFull)
            hero.AddNewEquipToBag(em.CreateEquip(1, EquipColor.Green), false);
        var extra = em.CreateEquip(1, EquipColor.Green);
        hero.AddNewEquipToBag(extra);
        Assert.DoesNotContain(extra, hero.BagEquipList);
        hero.Diamond = 500;
        hero.EnlargeBagCap();
        Assert.Equal(60, (int)hero.BagCapacity);
        // Enlarging takes the bag to 60 for 100 diamonds, since the upload shows 400 left of 500.
        Uploaded(game, "heroCommonData", u => J.S(u, "BagCapacity") == "60" && J.S(u, "Diamond") == "400");

        for (int i = 1; i <= 3; i++)
            Assert.Same(em.CreateEquipToMake(i).EquipToMake, hero.MakeEquipList[i]);
        var costs = new[] { 1, 2, 3 }.Select(i => (int)hero.MakeEquipMeltCost[i]).ToList();
        Assert.All(costs, c => Assert.Contains(LocalData.Instance.MakeEquipDataList, m => m.MeltValue == c));
        // The forge costs are uploaded as one comma-joined string in slot order.
        Uploaded(game, "heroEquipData", u => J.S(u, "ForgeCostData") == string.Join(",", costs));
        // Chances of 0.59 and 0.41 still cover a roll of 100.
        em.MakeEquipInfoList = new List<MakeEquipDataInfo> { new MakeEquipDataInfo(1, 50, EquipColor.Blue, 0, 0.59f, 20), new MakeEquipDataInfo(2, 100, EquipColor.Purple, 0, 0.41f, 50) };
        UnityEngine.Random.InitState(12); // the first roll is 100
        Assert.Equal(EquipColor.Purple, em.CreateEquipToMake(1).EquipToMake.EquipColor);

        // At a chance of 1 every melted white piece gives a green copy.
        em.NewEquipChanceDic[EquipColor.White] = 1f;
        UnityEngine.Random.InitState(7);
        var melt = Enumerable.Range(0, 200).Select(i => em.CreateEquip(1, EquipColor.White)).ToList();
        // The expected melt value is summed before melting, as the pieces are used by
        // MeltSomeEquip.
        int meltValue = hero.MeltValue + em.GetTotalMeltValue(melt);
        var copies = em.MeltSomeEquip(melt);
        Assert.Equal((meltValue, 200), ((int)hero.MeltValue, copies.Count));
        Assert.All(copies, c => Assert.Equal(EquipColor.Green, c.EquipColor));
    });

    [Fact]
    public void ItemsAreCountedAndTheResetCardsResetPointsAndSkills() => Play((game, hero) =>
    {
        var im = ItemManager.Instance;
        Assert.Equal("属性重置卡", im.GetItemInfoByID(17).Name);
        // Item 17 resets attribute points, and item 18 resets skills, as the assertions below
        // show.
        im.AddItemByID(17, 2);
        im.AddItemByID(18, 1);
        Assert.Equal(2, im.GetItemNumById(17));
        hero.AddExp(300);
        hero.AddAttri(FLAttri.Strength, 10);
        hero.ConfirmUnsavedAttri();
        im.UseItem(17, 1);
        // Using card 17 returns the 10 confirmed strength points and clears the base attributes.
        Assert.Equal((10, 0f), ((int)hero.LeftAttribute, hero.UserBaseFLAttribute.CountTotal()));
        hero.CurrentHonour = 50;
        hero.SkillSlotInfo[1].LevelUp();
        im.UseItem(im.GetItemInfoByID(18));
        // Card 18 drops the skill to level 1 and refunds its 50 honour, leaving one of card 17 and
        // none of card 18.
        Assert.Equal((1, 50, 1, 0), ((int)hero.SkillSlotInfo[1].CurrentLevel, (int)hero.CurrentHonour, im.GetItemNumById(17), im.GetItemNumById(18)));
        Uploaded(game, "heroItemData", u => J.S(u, "ItemData").Contains("17#1,18#0"));
    });

    [Fact]
    public void OutfitsAreWornAndTakenOffAndRaiseTheFinalAttributes() => Play((game, hero) =>
    {
        var wing = FashionManager.Instance.GetFashionCopy(1);
        var belt = FashionManager.Instance.GetFashionCopy(2);
        hero.AddNewFashionToBag(wing);
        hero.AddNewFashionToBag(belt);
        hero.UpdateFinalAttribute();
        float hp = hero.FinalAttribute.HP;
        // Before any outfit is worn, MaxHP equals the final HP.
        Assert.Equal(hp, hero.MaxHP);
        hero.WearFashion(wing);
        hero.WearFashion(belt);
        Assert.Equal((wing, 0), (hero.BodyFashionList[FashionPos.Wing], hero.BagFashionList.Count));
        // Worn outfits multiply on top of the final attributes. The bonuses add: with both worn HP
        // is ×1.15, and after the belt comes off it is ×1.1.
        Assert.Equal(hp * 1.15, hero.MaxHP, 2);
        Assert.Equal(hero.FinalAttribute.PhyAttack * 1.05, hero.Attack, 2);
        hero.GetOffFashion(FashionPos.Belt);
        Assert.Equal(hp * 1.1, hero.MaxHP, 2);
        Assert.Contains(belt, hero.BagFashionList);
        // After the belt comes off, only outfit 1 is listed as worn.
        Uploaded(game, "heroFashionData", u => J.S(u, "WearFashionData") is string w && w.Contains("Id\":1") && !w.Contains("Id\":2"));
    });

    [Fact]
    public void TalentsUnlockLevelAndEquipAndTheDrawStoreDraws() => Play((game, hero) =>
    {
        var gm = GeniusManager.Instance;
        var genius = gm.AllGeniusList.Find(t => t.Id == 1).GetCopy();
        Assert.False(genius.IsLevelUpAvailable);
        // Exactly the fragments to unlock and reach level 2 are given, so the level-up leaves 0 of
        // them.
        hero.GainGeniusFrag(1, genius.unlockNextLevelHonour + gm.GetGeniusUpgradeNum(genius.QualityLevel, 1));
        Assert.True(genius.IsLevelUpAvailable);
        hero.GainNewGenius(genius);
        genius.LevelUp();
        Assert.Equal((2, 0, false), ((int)genius.CurrentLevel, (int)hero.GeniusFragList[1], genius.IsLevelUpAvailable));
        hero.EquipGenius(1, genius);
        // At level 2 the power is twice the per-quality value.
        Assert.Equal(2 * gm.GeniusFightPowerDic[genius.QualityLevel], (int)FightPowerAccountManager.Instance.PowerFromGenius);
        Uploaded(game, "heroGeniusData", u => J.S(u, "GeniusSlotData").Contains("\"GeniusID\":1"));

        var store = GeniusStoreManager.Instance;
        Func<int> frags = () => hero.GeniusFragList.Values.Sum(n => (int)n);
        int before = frags();
        store.SilverOnce();
        store.SilverTence();
        // One silver draw plus a ten-draw give 11 fragments, and the list holds only the
        // ten-draw's 10 rewards.
        Assert.Equal((10, before + 11), (store.CurrentRewardList.Count, frags()));
        store.GoldOnceTimes = 10; // the eleventh gold draw is a sure talent
        // A free draw is turned on to show that drawing uses it up.
        store.IsTodayFree = true;
        UnityEngine.Random.InitState(4); // draws a talent the hero lacks
        store.GoldOnce();
        var talent = store.CurrentRewardList.Single();
        Assert.Equal((CommonRewardType.Genius, false, 11), (talent.RewardType, (bool)store.IsTodayFree, (int)store.GoldOnceTimes));
        Assert.True(hero.GeniusList.Exists(g => g.Id == talent.RewardID && g.IsUnlocked));
        Assert.False(gm.AllGeniusList.Find(t => t.Id == talent.RewardID).IsUnlocked);    // the table keeps its own
        Assert.All(hero.GeniusFragList.Values, n => Assert.True(n >= 0));
        // The draw is recorded on the server under its key.
        game.Until(() => J.S(game.Server.GetUpload(hero.HeroUUID, "recordDrawing"), "DrawingKey") == "GoldOnce");
        // The first two ten-draws hold a super talent; later ones move the luck weight.
        store.GoldTence();
        Assert.Contains(store.CurrentRewardList, r => r.RewardType == CommonRewardType.Genius && gm.PhysicalSuperGeniusId.Contains(r.RewardID));
        store.GoldTence();
        store.GoldTence();
        var saved = LocalSaveDataManager.Instance.LoadHeroData<GeniusStoreSaveData>("_GeniusStoreData");
        // After three ten-draws the save counts 3. The luck weight is 0 if the last draw passed
        // CheckResult, and otherwise it is one delta.
        Assert.Equal((3, store.CheckResult(store.CurrentRewardList) ? 0 : (int)UniData.Instance.GoldTenceLuckWeightDelta), (saved.GoldTenceTimes, saved.GoldTenceLuckWeight));

        hero.CurMaxStage = 6;
        // With stage 6 reached, the common-data push turns the free draw back on.
        game.Server.Push("needRefreshCommonData");
        game.Until(() => store.IsTodayFree);
        var btn = new GameObject("draw");
        GameObject drawn = null;
        // CallServer hands the button back through the callback once the server has answered.
        store.CallServer(b => drawn = b, btn);
        game.Until(() => drawn == btn);
    });

    [Fact]
    public void RefineLevelsQuicklyAndRanksUpTheWornSlots() => Play((game, hero) =>
    {
        var weapon = EquipManager.Instance.CreateEquip(1, EquipColor.White, true, EquipPos.Weapon);
        hero.AddNewEquipToBag(weapon);
        hero.WearEquip(weapon);
        var refine = hero.PosRefineData[EquipPos.Weapon];
        // The hero starts with no gold, so the freshly worn weapon cannot be refined.
        Assert.False(refine.CanLevelUp);
        var ranks = LocalData.Instance.WarriorRefineDataList.FindAll(r => r.Position == "Weapon");
        int limit = ranks[0].LimitLevel;
        hero.Gold = 100000;
        var data = new Events("Data");
        hero.RefineLevelUp(EquipPos.Weapon);
        Assert.Equal(1, refine.CurLevel);
        hero.QuickRefine();
        // Level n costs 100·n gold, so reaching the limit costs 100·limit·(limit+1)/2; for a limit
        // of 10 that is 5500. QuickRefine reports the limit−1 levels it added after the manual
        // first, and the helmet stays at 0.
        Assert.Equal((limit, limit - 1, 100000 - 100 * limit * (limit + 1) / 2, 0),
            (refine.CurLevel, (int)data.Last("QuickRefine")["newValue"], (int)hero.Gold, hero.PosRefineData[EquipPos.Helmet].CurLevel));
        float attack = hero.FinalAttribute.PhyAttack;
        hero.RefineRankUp(EquipPos.Weapon);
        Assert.Equal((1, false), (refine.CurRank, refine.ReachMaxLevel));
        // After the rank-up every level counts at the new row's attack, giving limit × (rank 1 −
        // rank 0) more.
        Assert.Equal(attack + limit * (ranks[1].PhyAttack - ranks[0].PhyAttack), hero.FinalAttribute.PhyAttack, 2);
        Uploaded(game, "heroRefineData", u => u.AsArray().Any(r => J.S(r, "Position") == "Weapon" && J.S(r, "CurrentLevel") == limit.ToString() && J.S(r, "CurrentRank") == "1"));
    });

    [Fact]
    public void AttributePointsAreAddedTakenBackRecommendedConfirmedAndReset() => Play((game, hero) =>
    {
        hero.AddExp(300);
        // From 10 points, +4 strength leaves 6, and +20 stamina is refused. −1 strength gives back
        // 1, making 7, and −5 is refused with only 3 pending.
        hero.AddAttri(FLAttri.Strength, 4);
        hero.AddAttri(FLAttri.Stamina, 20);
        hero.MinusAttri(FLAttri.Strength, 1);
        hero.MinusAttri(FLAttri.Strength, 5);
        Assert.Equal((7, 3f), ((int)hero.LeftAttribute, hero.UnSavedAttribute.Strength));
        hero.RecomAddAttri();
        var recommended = hero.UnSavedAttribute;
        Assert.Equal(0, (int)hero.LeftAttribute);
        // The recommendation spends all 10 points as the first recommendation row does for 10.
        Assert.Equal(new HeroRecomGrowInfo(LocalData.Instance.HeroAttriRecomDataList[0]).GetRecomAttri(10), recommended);
        hero.ConfirmUnsavedAttri();
        Assert.Equal(recommended, hero.UserBaseFLAttribute);
        // Confirming moves the points into the base, clears the pending count and writes the local
        // attribute save.
        Assert.Equal((0, recommended.Strength), ((int)hero.UnSavedAttriNum, LocalSaveDataManager.Instance.LoadHeroData<UserAttriSaveData>("_UserAttriSaveData").Strength));
        Uploaded(game, "heroAttriData", u => N(u, "Strength") == recommended.Strength);
        Uploaded(game, "heroCommonData", u => J.S(u, "LeftAttribute") == "0");
        var device = game.Restart("hero", Game.NewDataFolder());            // a new device: the server's copy
        hero = device.SelectHero();
        Assert.Equal((recommended, 0), (hero.UserBaseFLAttribute, (int)hero.LeftAttribute));

        // The reset card with a point still pending gives the level's pool once, and is saved.
        hero.AddExp(300);
        hero.AddAttri(FLAttri.Luck, 1);
        ItemManager.Instance.AddItemByID(17, 1);
        ItemManager.Instance.UseItem(17, 1);
        // 300 more experience brings the pool to 15. Using the card with 1 luck pending still
        // gives the pool back once, so pending and left points add up to 15 and both totals are 0.
        Assert.Equal((15, 0f), ((int)hero.LeftAttribute + (int)hero.UnSavedAttriNum, hero.UserBaseFLAttribute.CountTotal() + hero.UnSavedAttribute.CountTotal()));
        // The restart keeps the folder, so the card's effect and the used card come from the local
        // save.
        hero = device.Restart("hero").SelectHero();
        Assert.Equal((15, 0f, 0), ((int)hero.LeftAttribute, hero.UserBaseFLAttribute.CountTotal(), ItemManager.Instance.GetItemNumById(17)));
    });

    [Fact]
    public void ExperienceLevelsUpToTheCapAndCurrenciesCastAndSave() => Play((game, hero) =>
    {
        var data = new Events("Data");
        hero.AddExp(350);
        // 350 experience gives level 3 with 50 to spare, 10 points and two LevelUp casts.
        Assert.Equal((3, 50f, 10, 2), ((int)hero.CurLevel, (float)hero.CurExp, (int)hero.LeftAttribute, data.Count(e => e.Key == "LevelUp")));
        hero.AddExp(1000000);
        hero.AddExp(10);
        // At level 100 experience stops at 9999, and the points total 99 × 5 = 495.
        Assert.Equal((100, 9999f, true, 99 * 5), ((int)hero.CurLevel, (float)hero.CurExp, hero.ReachCurMaxLevel, (int)hero.LeftAttribute));

        hero.Gold = 123;
        hero.Diamond = 45;
        hero.CurrentHonour = 6;
        hero.TotalHonour = 7;
        hero.MeltValue = 8;
        hero.FriendCoin = 9;
        Assert.Equal(new[] { "123", "45", "6", "7", "8", "9" },
            new[] { "Gold", "Diamond", "CurrentHonourChange", "TotalHonourChange", "Melt", "FriendCoin" }.Select(k => data.Last(k)["newValue"].ToString()));
        Assert.Equal(45, LocalSaveDataManager.Instance.LoadHeroData<HeroCommonSaveData>("_CommonSaveData").Diamond);
        Uploaded(game, "heroCommonData", u => new[] { "Gold", "Diamond", "CurrentHonour", "TotalHonour", "MeltValue", "FriendCoin", "CurLevel" }
            .Select(k => N(u, k)).SequenceEqual(new double[] { 123, 45, 6, 7, 8, 9, 100 }));
    });

    [Fact]
    public void AdvancementWaitsForItsTasksAndRebirthResetsTheHeroAndLogsOut() => Play((game, hero) =>
    {
        var received = new List<string>();
        game.Server.Log = line => { lock (received) received.Add(line); };
        var um = UpgradeManager.Instance;
        um.currentLevel = um.MaxLevel;
        um.GoUpgrade();
        // At the top level GoUpgrade only shows a message.
        Assert.Equal(Localization.Get("reachMaxLevel"), Message());
        um.currentLevel = 0;
        um.GoUpgrade();
        // Without finished tasks it shows unfinishTask and the level stays at 0.
        Assert.Equal((Localization.Get("unfinishTask"), 0), (Message(), (int)um.currentLevel));
        // The window's rows for the next level: nickname, labels and the reward skill of the hero's type.
        Assert.Equal(("勇士", 3, 4, "大魔导师"), (um.CurrentHeroNickName, um.RewardLabelList.Count, um.CurrentRewardSkill.Id, um.GetHeroNickName(HeroType.Mage, 9)));

        hero.CurMaxStage = 10;
        hero.AddExp(19000);
        um.RefreshData();
        um.GoUpgrade();
        // Once stage 10 and the experience are reached, RefreshData lets the advancement go to
        // level 1 and opens UpgradePopup.
        Assert.Equal((1, true), ((int)um.currentLevel, MMUIManager.Instance.IsWindowOpen("UpgradePopup")));

        hero.CurMaxStage = 20;
        hero.AddExp(59000);
        var rates = LocalData.Instance.RebornExchangeRateData;
        hero.Gold = rates.Max(r => r.GoldNum) + 1;
        um.RefreshData();
        um.GoUpgrade();
        // At the next step the level stays at 1 and a confirm box opens. Its yes performs the
        // rebirth.
        Assert.Equal(1, (int)um.currentLevel);
        int diamond = hero.Diamond;
        ((Action)Opened("NormalMessagePopup")["action_yes"])();
        // Gold above every row of rebirth level 1 takes that level's last row.
        Assert.Equal((1, diamond + rates.Last(r => r.Id == 1).DiamondNum, 0f, 1, 100),
            ((int)um.ReBornLevel, (int)hero.Diamond, (float)hero.Gold, (int)hero.CurLevel, (int)hero.LeftAttribute));
        Assert.Contains(hero.GeniusList, g => g.QualityLevel == 3 && g.GeniusOccupationType == GeniusOccupationType.Physical);
        // The server keeps the reset hero; its reply logs out, and the game signs in again.
        game.Until(() => { lock (received) return received.Contains("<- logout") && received.Contains("<- login"); });
        Assert.Equal(1, N(game.Server.GetUpload(hero.HeroUUID, "heroCommonData"), "CurLevel"));
    }, "ShortPopUpWindow", "NormalMessagePopup");

    [Fact]
    public void MonstersAreBuiltScaledAndRewardAndDungeonsCopyTheirBoss() => Play((game, hero) =>
    {
        var row = LocalData.Instance.MonsterDataList[0];
        var attri = LocalData.Instance.MonsterAttriDataList[row.RoleID - 1];
        var master = MonsterManager.Instance.MonsterList.Find(m => m.ID == row.ID);
        // A monster's MaxHP is its HP plus the table's PetLife, and its talent ids join to the
        // table's string.
        Assert.Equal((attri.Strength, row.Drop_white, master.SLAttribute.HP + attri.PetLife),
            (master.FLAttribute.Strength, master.EquipDropChance[EquipColor.White], master.MaxHP));
        Assert.Equal(attri.GeniusId, string.Join(",", master.MyGeniusList.Cast<GeniusInfo>().Select(g => g.Id)));
        var monster = master.GetCopy();
        monster.SetLevel(10);
        monster.SetAttribute(master.FLAttribute, 2f, 3f, 4f, HeroType.Mage);
        // SetAttribute multiplies the master's stamina by 2, strength by 3 and intelligence by 4,
        // and Mage gives magic damage. The master's own strength stays the same.
        Assert.Equal((attri.Strength * 3, attri.Stamina * 2, attri.Intelligence * 4, DamageType.MagicDamage, attri.Strength),
            (monster.FLAttribute.Strength, monster.FLAttribute.Stamina, monster.FLAttribute.Intelligence, monster.DamageType, master.FLAttribute.Strength));
        monster.SetRandomScale();
        Assert.InRange(monster.ScaleValue, 0.85f, 1.15f);
        monster.SetModelName("Monster_1_1");
        monster.SetBossScale();
        // Once a model name is set, SetBossScale gives 1.8.
        Assert.Equal(1.8f, monster.ScaleValue);

        monster.SetRatio(2, 3);
        monster.EquipDropChance = new Dictionary<EquipColor, float> { { EquipColor.Gold, 1f } };
        StageManager.Instance.Refresh();
        var stage = new Events("Stage");
        var drop = monster.OnKilled();
        // At level 10 the base pay is base + 9 × grow, and SetRatio(2, 3) doubles gold and triples
        // experience. The sure Gold drop goes into the bag, and the kill is cast on "Stage".
        Assert.Equal((EquipColor.Gold, true, (row.Exp_base + 9 * row.Exp_grow) * 3f, (row.Gold_base + 9 * row.Gold_grow) * 2f, true),
            (drop.EquipColor, hero.BagEquipList.Contains(drop), TotalExp(hero), (float)hero.Gold, stage.Last("NormalMonsterKill") != null));

        var dungeon = DungeonManager.Instance.AllDungeonList[1];
        Assert.Equal(0.5f, dungeon.ItemDropChanceDic[ItemManager.Instance.GetItemInfoByID(20)]);
        var boss = dungeon.GetDungeonBoss();
        Assert.Equal(20, boss.RoleLevel);
        Assert.All(boss.MySkillList.OfType<MonsterSkillInfo>(), s => Assert.Equal(20, s.SkillLevel));
        // Monster 4 in the table keeps skill level 1, because the boss levels only its own copy.
        Assert.All(MonsterManager.Instance.MonsterList.Find(m => m.ID == 4).MySkillList.OfType<MonsterSkillInfo>(), s => Assert.Equal(1, s.SkillLevel));
    });

    [Fact]
    public void TheMainHerosDamageCountsForPvpAndTheGuildBoss() => Play((game, hero) =>
    {
        var data = new Events("Data");
        StageShell.Instance.m_FightingPVPEnemey = true;
        // In PvP the main hero's damage is cast as PvpDamageAccount.
        Hit(true, 120);
        Assert.Equal(120, data.Last("PvpDamageAccount")["newValue"]);
        StageShell.Instance.m_FightingPVPEnemey = false;
        StageShell.Instance.m_FightingGuildBoss = true;
        long count = GuildDataManager.Instance.FightDamageCount;
        Hit(true, 80);
        Hit(false, 50);
        MessageManager.Instance.CastEvent("Stage", "NewCombatLog", MMUIHelper.Hash("newValue", new CombatLog(MonsterManager.Instance.MonsterList[0], null, 40)));
        // At the guild boss only the main hero's 80 counts, while the other hero's 50 and the
        // monster's 40 do not. No PvP cast is added.
        Assert.Equal(count + 80, GuildDataManager.Instance.FightDamageCount);
        Assert.Single(data, e => e.Key == "PvpDamageAccount");
    });

    [Fact]
    public void ASkillInBattleStartsItsCooldownAndHoldsItsTriggers() => Play((game, hero) =>
    {
        var state = new RoleSkillData();
        state.Init(hero.SkillSlotInfo[1]);
        state.CDRatio = 0.5f;
        // Setting CDRatio after Init halves the in-game cooldown, while the remaining 1.5 and the
        // trigger flag stay as Init left them.
        Assert.Equal((1.5f, hero.SkillSlotInfo[1].CD / 2, true), (state.SkillCDRemain, state.SkillCDInGame, state.IsAbleToTrigger));
        var combo = MonsterSkillManager.Instance.MSkillDic[50]; // ids from 49 on start on their full cooldown
        state.Init(combo);
        Assert.Equal(combo.SkillCD, state.SkillCDRemain);
    });

    [Fact]
    public void OfflineMinutesPayAtSelectAndRefreshAndFastFightPays()
    {
        // Its own server and folder let the second game find the hero from the first, after Quit.
        var server = GameServerHost.Start();
        string folder = Game.NewDataFolder();
        var first = new Game(server, folder).Start("hero");
        string uuid = first.CreateHero(HeroType.Warrior, "hero").HeroUUID;
        first.Quit();
        using (var game = new Game(server, folder))
        {
            long away = 3600; // seconds away, as the server reads the next selectHero or reConnect
            // Interlocked.Exchange takes the seconds and sets them to 0, so only the next
            // selectHero or reConnect after each setting moves LastTime back.
            server.Log = line => { if (line == "<- selectHero" || line == "<- reConnect") lock (server.Store) server.Store.Heroes[uuid].LastTime -= Interlocked.Exchange(ref away, 0); };
            game.Start("hero");
            Capture("OfflineBonusPopup");
            var hero = game.SelectHero();
            var bonus = OfflineBonusManager.Instance.CachedOfflineBonus;
            var stage = StageManager.Instance.CurrentStage;
            // 3600 seconds read as about 60 minutes.
            Assert.InRange(bonus.totalMin, 59.9f, 61f);
            Assert.Equal((bonus.Gold, (float)bonus.Exp), ((int)hero.Gold, TotalExp(hero)));
            Assert.Equal((int)(bonus.totalMin * stage.GoldPerMin), bonus.Gold, 1.0);
            // Offline equipment fills the bag only up to 50 pieces.
            Assert.Equal(Math.Min(bonus.EquipList.Count, 50), hero.BagEquipList.Count);
            Assert.False(MMUIManager.Instance.IsWindowOpen("OfflineBonusPopup"));

            // The link drops; half an hour later the game reconnects, and its refresh pays again and shows the popup.
            float gold = hero.Gold;
            ServerManager.Instance.Close();
            game.Until(() => !ServerManager.Instance.EDWebSocket.IsOpen);
            // A new 30 minutes is set before reconnecting, so the refresh pays for about 30
            // minutes.
            away = 1800;
            ServerManager.Instance.OutReconnect();
            game.Until(() => MMUIManager.Instance.IsWindowOpen("OfflineBonusPopup"));
            Assert.Same(OfflineBonusManager.Instance.CachedOfflineBonus, Opened("OfflineBonusPopup")["BonusData"]);
            Assert.Equal(Localization.Get("offlineBonus"), Opened("OfflineBonusPopup")["Title"]);
            Assert.InRange(hero.Gold - gold, stage.GoldPerMin * 29.9, stage.GoldPerMin * 31);

            gold = hero.Gold;
            OfflineBonusManager.Instance.GetFastFightBonus();
            // Fast fight pays 120 minutes of gold, retitles the popup and counts one use.
            Assert.Equal((gold + (int)(stage.GoldPerMin * 120), Localization.Get("fastFightBonus"), 1),
                ((float)hero.Gold, (string)Opened("OfflineBonusPopup")["Title"], (int)GameStatisticsData.Instance.TotalFastFightNum));
        }
    }

    #region helpers
    /// <summary>Starts the game, captures the windows' open arguments, creates a warrior, runs the job.</summary>
    private static void Play(Action<Game, HeroInfo> job, params string[] windows)
    {
        using (var game = new Game())
        {
            game.Start("hero");
            // The windows are scripted before CreateHero, so popups opened during creation are
            // recorded too.
            Capture(windows);
            job(game, game.CreateHero(HeroType.Warrior, "hero"));
        }
    }

    /// <summary>Scripts the (Lua) windows so each keeps the Hashtable of its last open.</summary>
    private static void Capture(params string[] windows)
    {
        foreach (string w in windows)
            LuaBehavManager.Instance.SharedLuaEnv.DoString(w + " = { OnOpen = function(h) " + w + ".Hash = h end }");
    }

    private static Hashtable Opened(string window) => LuaBehavManager.Instance.SharedLuaEnv.Global.GetInPath<Hashtable>(window + ".Hash");

    private static string Message() => ((List<string>)Opened("ShortPopUpWindow")["MessageList"]).Single();

    /// <summary>Lets the five-second upload cache pass, then waits for an upload passing the check.</summary>
    private static void Uploaded(Game game, string eventName, Func<JsonNode, bool> check)
    {
        // 300 frames at 0.02 s make 6 s, past the 5 s upload cache.
        game.Frames(300);
        game.Until(() => game.Server.GetUpload(User.Me.CurHero.HeroUUID, eventName) is JsonNode up && check(up));
    }

    /// <summary>
    /// Upload values are parsed with the invariant culture.
    /// </summary>
    private static double N(JsonNode node, string key) => double.Parse(J.S(node, key), System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>
    /// For example, level 3 with 50 experience gives LevelUpDic[1] + LevelUpDic[2] + 50.
    /// </summary>
    private static float TotalExp(HeroInfo hero) => Enumerable.Range(1, hero.CurLevel - 1).Sum(l => CommonData.Instance.LevelUpDic[l]) + hero.CurExp;

    private static void Hit(bool mainHero, int damage) =>
        MessageManager.Instance.CastEvent("Stage", "NewCombatLog", MMUIHelper.Hash("newValue", new CombatLog(new Hero { IsMainHero = mainHero }, null, damage)));

    /// <summary>Every event cast on a channel from now on.</summary>
    private sealed class Events : List<KeyValuePair<string, Hashtable>>
    {
        public Events(string channel) => MessageManager.Instance.AddListener((key, hash) => Add(new KeyValuePair<string, Hashtable>(key, hash)), channel);

        /// <summary>
        /// When no cast of the key has arrived, the default pair gives null.
        /// </summary>
        public Hashtable Last(string key) => this.LastOrDefault(e => e.Key == key).Value;
    }
    #endregion
}
