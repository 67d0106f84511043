/*
 * Drives the game through the Game test host against a local game server to check how hero data is
 * saved. Local writes are held in a write-behind cache and flushed on the cache interval or on
 * quit, and each key's save tick is reported to the server. selectHero asks for all data when
 * local keys or ticks disagree or a flag is set, and the hero can be recovered from the server
 * into an empty data folder. Common and item uploads are batched, and the settings popup's local
 * log button posts the save. Helpers build a text snapshot of hero state across several managers,
 * read decrypted PlayerPrefs values back, and capture the NeedAllData flag of the next selectHero
 * reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using FensaVel.Helper;
using FensaVel.UI;
using GameServer;
using IxdeZo.Data;
using IxdeZo.Lua;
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
            // The server outlives both Game instances, so the second start sees what the first one
            // uploaded.
            var server = GameServerHost.Start();
            // Passing this folder to both Game instances keeps the local save between them.
            string folder = Game.NewDataFolder();
            var first = new Game(server, folder).Start("keeper");
            var hero = first.CreateHero(HeroType.Warrior, "keeper");
            Play(hero);
            // SaveAllData leaves the cached entries dirty; the snapshot taken after it is what the
            // reloaded hero must match.
            LocalDataManager.Instance.SaveAllData();
            string saved = Snapshot(hero);
            // Written behind: dirty until the next cache pass, which also tells the server the tick.
            var common = LocalCacheDataManager.Instance.CacheDataList["_CommonSaveData"];
            Assert.True(common.IsDirty);
            // 1234 is the Gold set in Play, so its absence shows the stored value still predates
            // the save.
            Assert.DoesNotContain("1234", Stored(hero, "_CommonSaveData"));
            // Advancing by UniData.Instance.CacheInterval lets the cache pass run and clear the
            // dirty flag.
            first.Frames(1, UniData.Instance.CacheInterval);
            Assert.False(common.IsDirty);
            Assert.Contains("1234", Stored(hero, "_CommonSaveData"));
            // The key's _SaveTime entry holds the tick the server must receive through
            // setDataTick; Until polls until the upload matches it.
            string tick = PlayerPrefsX.GetString(hero.HeroUUID + "_CommonSaveData_SaveTime", "");
            first.Until(() => J.S(server.GetUpload(hero.HeroUUID, "setDataTick"), "tick") == tick);
            // Ending the game writes at once what the cache holds.
            hero.Diamond = hero.Diamond + 7;
            saved = Snapshot(hero);
            first.Quit();
            Assert.False(common.IsDirty);

            using (var game = new Game(server, folder))
            {
                game.Start("keeper");
                // Subscribed before SelectHero so that its reply is caught.
                var needAll = NeedAllDataOfNextSelect();
                var loaded = game.SelectHero();
                // False, because local keys and ticks still agree with the server after a normal
                // quit.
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
            // Lets a cache pass run before quitting, so every round starts from flushed data.
            first.Frames(1, UniData.Instance.CacheInterval);
            first.Quit();
            // Each action alters PlayerPrefs before one restart: nothing, dropping the pet gift
            // key from the key list, changing one key's save tick, setting the needServerData
            // flag, and nothing again. The rounds are not undone, so the final false shows the
            // full load of the round before left the local data consistent again.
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
                // Saving PlayerPrefs before the new Game starts makes the tampering visible to it.
                PlayerPrefs.Save();
                var game = new Game(server, folder).Start("checker");
                var needAll = NeedAllDataOfNextSelect();
                game.SelectHero();
                Assert.Equal(expected[i], needAll());
                game.Quit();
            }
            server.Stop();
        }

        [Fact]
        public void SavesUploadTheirEventsAndBatchedOnesGoOncePerInterval()
        {
            using (var game = new Game())
            {
                var received = new List<string>();
                // Inbound events are logged as "<- " plus their name, which Count matches; the
                // list is locked on every access.
                game.Server.Log = line => { lock (received) received.Add(line); };
                game.Start("uploader");
                var hero = game.CreateHero(HeroType.Warrior, "uploader");
                // Advancing 5.1 seconds lets the first batched heroCommonData and heroItemData
                // uploads go out, so later counts start clean.
                game.Frames(1, 5.1f);
                game.Until(() => game.Server.GetUpload(hero.HeroUUID, "heroCommonData") != null && game.Server.GetUpload(hero.HeroUUID, "heroItemData") != null);
                // Cleared so that later counts only cover events after this point.
                lock (received) received.Clear();
                // Two gold changes and an item add within one interval must yield a single
                // heroCommonData upload carrying the last value, 600.
                hero.Gold = 500;
                hero.Gold = 600;
                hero.AddNewItem(ItemManager.Instance.AllItemDic[17], 2);
                MagicCardManager.Instance.MagicCardList.Add(new MagicCardSaveData { ID = 3, EndTime = "1800000000" });
                // Save uploads magicCardData without waiting for the interval, as the zero
                // heroCommonData count at this point shows.
                MagicCardManager.Instance.Save();
                game.Until(() => game.Server.GetUpload(hero.HeroUUID, "magicCardData") != null && Count(received, "magicCardData") == 1);
                Assert.Equal(0, Count(received, "heroCommonData"));
                Assert.Equal(3, (int)JsonMapper.ToObject(J.S(game.Server.GetUpload(hero.HeroUUID, "magicCardData"), "MagicCardData"))[0]["ID"]);

                // After another interval the batched uploads arrive, once each.
                game.Frames(1, 5.1f);
                game.Until(() => Count(received, "heroItemData") == 1);
                var commonUp = game.Server.GetUpload(hero.HeroUUID, "heroCommonData");
                Assert.Equal(1, Count(received, "heroCommonData"));
                Assert.Equal(600, J.I(commonUp, "Gold"));
                Assert.Equal(hero.HeroUUID, J.S(commonUp, "HeroUUID"));
                Assert.Contains("17#2", J.S(game.Server.GetUpload(hero.HeroUUID, "heroItemData"), "ItemData"));
            }
        }

        [Fact]
        public void AFreshDataFolderRecoversTheHeroFromTheServerAndSavesItAgain()
        {
            var server = GameServerHost.Start();
            // No folder is passed, so the second Game starts with no local save for this hero.
            var first = new Game(server).Start("phoenix");
            var hero = first.CreateHero(HeroType.Warrior, "phoenix");
            Play(hero);
            LocalDataManager.Instance.SaveAllData();
            string saved = Snapshot(hero);
            first.Frames(1, 5.1f);
            // Waits until the server holds the played Gold so that recovery has that data to
            // return.
            first.Until(() => J.I(server.GetUpload(hero.HeroUUID, "heroCommonData"), "Gold") == 1234);
            first.Quit();

            using (var game = new Game(server))
            {
                game.Start("phoenix");
                var needAll = NeedAllDataOfNextSelect();
                var recovered = game.SelectHero();
                // True, because no local keys exist and selectHero must ask for all data.
                Assert.True(needAll());
                Assert.Equal(saved, Snapshot(recovered));
                // One frame lets the recovered data be written locally before it is validated.
                game.Frames(1);
                Assert.True(ServerDataManager.Instance.ValidateLocalData(recovered.HeroUUID));
                Assert.Contains("1234", Stored(recovered, "_CommonSaveData"));
            }
        }

        [Fact]
        public void LocalLogButtonPostsTheDecodedSaveAndToastsTheAnswer()
        {
            using (var game = new Game())
            {
                game.Start("logger");
                var env = LuaBehavManager.Instance.SharedLuaEnv;
                // Replaces the Lua popup with a stub that records the hash passed to OnOpen, so
                // toast can read its first message.
                env.DoString("ShortPopUpWindow = { OnOpen = function(h) ShortPopUpWindow.Hash = h end }");
                Func<string> toast = () => { var h = env.Global.GetInPath<Hashtable>("ShortPopUpWindow.Hash"); return h == null ? null : ((List<string>)h["MessageList"])[0]; };
                var hero = game.CreateHero(HeroType.Warrior, "logger");
                game.Frames(1);
                // Points the log upload at the test server; the second round uses a path there to
                // get the failure toast.
                ServerManager.MainServerUri = "http://127.0.0.1:" + game.Server.Port + "/";
                MMUIManager.Instance.OpenWindow("SettingPopup");
                var button = MMUIHelper.FindDeepChild(GameObject.Find("UIRoot/SettingPopup"), "btn_localLog").gameObject;
                UIEventListener.Get(button).OnClick();
                game.Until(() => toast() != null);
                Assert.Equal("提交日志成功，技术人员会尽快为您处理", toast());
                JsonObject log;
                lock (game.Server.Store) log = game.Server.Store.LastLocalLog;
                Assert.Equal(new[] { "logger", hero.HeroUUID, "logger" }, new[] { "sdkUserName", "userUUID", "userHeroName" }.Select(k => J.S(log, k)));
                string localData = J.S(log, "localData");
                // localData joins entries as key%value$, so the common save entry must appear with
                // its decoded value.
                Assert.Contains(hero.HeroUUID + "_CommonSaveData%" + Stored(hero, "_CommonSaveData") + "$", localData);
                // Every one of the hero's LocalKeyNum keys is sent: entries starting with the UUID
                // must number exactly that.
                Assert.Equal(UniData.Instance.LocalKeyNum, localData.Split('$').Count(e => e.StartsWith(hero.HeroUUID)));

                // Clearing the hash makes toast return null until the next popup opens.
                env.DoString("ShortPopUpWindow.Hash = nil");
                ServerManager.MainServerUri = "http://127.0.0.1:" + game.Server.Port + "/missing/";
                UIEventListener.Get(button).OnClick();
                game.Until(() => toast() != null);
                Assert.Equal("提交日志失败", toast());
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
            // Added to the list directly; the caller's SaveAllData persists it.
            MagicCardManager.Instance.MagicCardList.Add(new MagicCardSaveData { ID = 3, EndTime = "1800000000" });
        }

        private static string Snapshot(HeroInfo h)
        {
            // Items with zero count are dropped and the rest sorted, so dictionary order cannot
            // break equality; the other lists keep their own order, which a reload must reproduce.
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
            // The stored key is the hero UUID followed by the suffix, such as _CommonSaveData.
            string text = PlayerPrefs.GetString(hero.HeroUUID + key, "");
            return text == "" ? "" : DBHelper.Instance.DecryptString(text);
        }

        /// <summary>The NeedAllData of the next selectHero reply (the server echoes the client's request).</summary>
        private static Func<bool?> NeedAllDataOfNextSelect()
        {
            bool? need = null;
            // The handler stays subscribed and keeps the flag of the last selectHero reply seen;
            // before any reply the result is null, which fails both Assert.True and Assert.False.
            ServerManager.Instance.OnServerMessageEvent += (name, data) => { if (name == "selectHero") need = (bool)data["NeedAllData"]; };
            return () => need;
        }

        private static int Count(List<string> received, string eventName)
        {
            // Counts exact "<- eventName" lines, one per received event.
            lock (received) return received.Count(l => l == "<- " + eventName);
        }
    }
}
