using System;
using System.Collections.Generic;
using System.Linq;
using FensaVel.Helper;
using GameServer;
using IxdeZo.Data;
using LitJson;
using UnityEngine;
using Xunit;

namespace IxdeZo.Tests
{
    public class SaveTests
    {
        [Fact]
        public void SavedHeroLoadsTheSameAfterARestartAndTheCacheWritesBehind()
        {
            var server = GameServerHost.Start();
            string folder = Game.NewDataFolder();
            var first = new Game(server, folder).Start("keeper");
            var hero = first.CreateHero(HeroType.Warrior, "keeper");
            Play(hero);
            LocalDataManager.Instance.SaveAllData();
            string saved = Snapshot(hero);
            // Written behind: dirty until the next cache pass, which also tells the server the tick.
            var common = LocalCacheDataManager.Instance.CacheDataList["_CommonSaveData"];
            Assert.True(common.IsDirty);
            Assert.DoesNotContain("1234", Stored(hero, "_CommonSaveData"));
            first.Frames(1, UniData.Instance.CacheInterval);
            Assert.False(common.IsDirty);
            Assert.Contains("1234", Stored(hero, "_CommonSaveData"));
            string tick = PlayerPrefsX.GetString(hero.HeroUUID + "_CommonSaveData_SaveTime", "");
            first.Until(() => J.S(server.GetUpload(hero.HeroUUID, "setDataTick"), "tick") == tick);
            // SaveImmediately writes at once.
            hero.Diamond = hero.Diamond + 7;
            saved = Snapshot(hero);
            LocalCacheDataManager.Instance.SaveImmediately();
            Assert.False(common.IsDirty);
            Quit(first);

            using (var game = new Game(server, folder))
            {
                game.Start("keeper");
                var needAll = NeedAllDataOfNextSelect();
                var loaded = game.SelectHero();
                Assert.False(needAll());
                Assert.Equal(saved, Snapshot(loaded));
            }
        }

        [Fact]
        public void SelectHeroAsksForAllDataWhenKeysAreMissingTicksDisagreeOrTheFlagIsSet()
        {
            var server = GameServerHost.Start();
            string folder = Game.NewDataFolder();
            var first = new Game(server, folder).Start("checker");
            string uuid = first.CreateHero(HeroType.Warrior, "checker").HeroUUID;
            first.Frames(1, UniData.Instance.CacheInterval);
            Quit(first);
            var tampers = new List<Action>
            {
                () => { },
                () => PlayerPrefsX.SetStringArray("LocalSaveDataKeyList", PlayerPrefsX.GetStringArray("LocalSaveDataKeyList").Where(k => k != uuid + "_PetGiftSaveData").ToArray()),
                () => PlayerPrefsX.SetString(uuid + "_MagicCardData_SaveTime", "1500000000"),
                () => PlayerPrefsX.SetBool(uuid + "_needServerData", true),
                () => { },
            };
            var expected = new[] { false, true, true, true, false };
            for (int i = 0; i < tampers.Count; i++)
            {
                tampers[i]();
                PlayerPrefs.Save();
                var game = new Game(server, folder).Start("checker");
                var needAll = NeedAllDataOfNextSelect();
                try { game.SelectHero(); } catch { System.IO.File.WriteAllText("/tmp/save/err.txt", i + "\n" + string.Join("\n\n", PlayerLoop.Errors)); throw; }
                System.IO.File.AppendAllText("/tmp/save/dbg.txt", i + " const=" + LocalCacheDataManager.Instance.IsConstant + " keys=" + LocalSaveDataManager.Instance.DataKeyList.Count(k => k.StartsWith(uuid)) + " flag=" + PlayerPrefsX.GetBool(uuid + "_needServerData") + " ticks=" + string.Join(",", LocalCacheDataManager.Instance.KeyList.Select(k => PlayerPrefsX.GetString(uuid + k + "_SaveTime", "-")).Distinct()) + "\n");
                Assert.Equal(expected[i], needAll());
                Quit(game);
            }
            server.Stop();
        }

        [Fact]
        public void SavesUploadTheirEventsAndBatchedOnesGoOncePerInterval()
        {
            using (var game = new Game())
            {
                var received = new List<string>();
                game.Server.Log = line => { lock (received) received.Add(line); };
                game.Start("uploader");
                var hero = game.CreateHero(HeroType.Warrior, "uploader");
                game.Frames(1, 5.1f);
                game.Until(() => game.Server.GetUpload(hero.HeroUUID, "heroCommonData") != null);
                lock (received) received.Clear();
                hero.Gold = 500;
                hero.Gold = 600;
                hero.AddNewItem(ItemManager.Instance.AllItemDic[17], 2);
                MagicCardManager.Instance.Save();
                game.Until(() => game.Server.GetUpload(hero.HeroUUID, "magicCardData") != null && Count(received, "magicCardData") == 1);
                Assert.Equal(0, Count(received, "heroCommonData"));
                Assert.Equal("[]", J.S(game.Server.GetUpload(hero.HeroUUID, "magicCardData"), "MagicCardData"));

                game.Frames(1, 5.1f);
                game.Until(() => Count(received, "heroItemData") == 1);
                var commonUp = game.Server.GetUpload(hero.HeroUUID, "heroCommonData");
                Assert.Equal(1, Count(received, "heroCommonData"));
                Assert.Equal(600, J.I(commonUp, "Gold"));
                Assert.Equal(hero.HeroUUID, J.S(commonUp, "HeroUUID"));
                var items = JsonMapper.ToObject(J.S(game.Server.GetUpload(hero.HeroUUID, "heroItemData"), "ItemData"));
                Assert.Contains(Enumerable.Range(0, items.Count).Select(i => items[i].ToJson()), s => s.Contains("17") && s.Contains("2"));
            }
        }

        [Fact]
        public void AFreshDataFolderRecoversTheHeroFromTheServerAndSavesItAgain()
        {
            var server = GameServerHost.Start();
            var first = new Game(server).Start("phoenix");
            var hero = first.CreateHero(HeroType.Warrior, "phoenix");
            Play(hero);
            LocalDataManager.Instance.SaveAllData();
            string saved = Snapshot(hero);
            first.Frames(1, 5.1f);
            first.Until(() => J.I(server.GetUpload(hero.HeroUUID, "heroCommonData"), "Gold") == 1234);
            Quit(first);

            using (var game = new Game(server))
            {
                game.Start("phoenix");
                var needAll = NeedAllDataOfNextSelect();
                var recovered = game.SelectHero();
                Assert.True(needAll());
                Assert.Equal(saved, Snapshot(recovered));
                Assert.True(ServerDataManager.Instance.ValidateLocalData(recovered.HeroUUID));
                Assert.Contains("1234", Stored(recovered, "_CommonSaveData"));
            }
        }

        /// <summary>Changes currencies, level, equipment, skills, items, pets, jewels, a pet gift and a magic card.</summary>
        private static void Play(HeroInfo hero)
        {
            hero.Gold = 1234;
            hero.Diamond = 56;
            hero.AddExp(1000);
            hero.AddNewItem(ItemManager.Instance.AllItemDic[17], 3);
            hero.AddNewEquipToBag(EquipManager.Instance.CreateEquipMatchCurHero(1, EquipColor.Blue));
            hero.GainSkill(SkillManager.Instance.GetHeroAllSkillList(HeroType.Warrior)[3].GetCopy());
            RewardHelper.GetReward(new CommonRewardData(CommonRewardType.Pet, 1, 1), RewardSourceType.Other);
            RewardHelper.GetReward(new CommonRewardData(CommonRewardType.PetFrag, 2, 5), RewardSourceType.Other);
            RewardHelper.GetReward(new CommonRewardData(CommonRewardType.Jewel, 1, 4), RewardSourceType.Other);
            PetDrawingManager.Instance.AddPetGift(1);
            MagicCardManager.Instance.MagicCardList.Add(new MagicCardSaveData { ID = 3, EndTime = "1800000000" });
        }

        private static string Snapshot(HeroInfo h)
        {
            return string.Join(" | ", h.Gold, h.Diamond, h.CurLevel, h.CurExp,
                string.Join(",", h.ItemInfoList.Where(kv => kv.Value > 0).Select(kv => kv.Key.ID + "x" + kv.Value).OrderBy(s => s)),
                string.Join(",", h.BagEquipList.Select(e => e.ID + ":" + e.EquipColor)),
                string.Join(",", h.SkillList.Select(s => s.Id + ":" + s.CurrentLevel)),
                string.Join(",", PetManager.Instance.AllPetList.Values.Where(p => p.CurrentStar > 0).Select(p => p.PetID + "*" + p.CurrentStar)),
                string.Join(",", PetManager.Instance.PetFragList.Where(kv => kv.Value > 0).Select(kv => kv.Key + "x" + kv.Value)),
                string.Join(",", JewelManager.Instance.JewelsBag.Select(kv => kv.Key + "x" + kv.Value)),
                string.Join(",", PetDrawingManager.Instance.CurrentPetGiftList.Select(g => g.RewardList.Count)),
                string.Join(",", MagicCardManager.Instance.MagicCardList.Select(c => c.ID + "@" + c.EndTime)));
        }

        /// <summary>The decoded value written to PlayerPrefs for the hero's key ("" when none).</summary>
        private static string Stored(HeroInfo hero, string key)
        {
            string text = PlayerPrefs.GetString(hero.HeroUUID + key, "");
            return text == "" ? "" : DBHelper.Instance.DecryptString(text);
        }

        /// <summary>The NeedAllData of the next selectHero reply (the server echoes the client's request).</summary>
        private static Func<bool?> NeedAllDataOfNextSelect()
        {
            bool? need = null;
            ServerManager.Instance.OnServerMessageEvent += (name, data) => { if (name == "selectHero") need = (bool)data["NeedAllData"]; };
            return () => need;
        }

        /// <summary>What ending the program does here: the socket closes and PlayerPrefs go to disk.</summary>
        private static void Quit(Game game)
        {
            ServerManager.Instance.Close();
            PlayerPrefs.Save();
            game.Until(() => !ServerManager.Instance.EDWebSocket.IsOpen);
        }

        private static int Count(List<string> received, string eventName)
        {
            lock (received) return received.Count(l => l == "<- " + eventName);
        }
    }
}
