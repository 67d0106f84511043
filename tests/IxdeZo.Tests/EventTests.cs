/*
 * Checks timed events, leaderboards with power chests, daily purchase counters, the mailbox and
 * popups by running the game through the Game harness against its in-process server. Each test
 * creates a hero, then sets login extras or gift codes in the server store, pushes server events
 * and runs frames until a condition holds. Some tests restart in the same data folder to test
 * local saves, and others restart in a new folder to test recovery from the server's uploads.
 * Window opens are read back from Lua tables that keep each window's open hashtable, and "Data"
 * casts are gathered by Listen. Singletons are reset on every start, so each test fetches manager
 * instances again after a restart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using FensaVel.UI;
using GameServer;
using IxdeZo.Data;
using IxdeZo.Lua;
using UnityEngine;
using Xunit;

namespace IxdeZo.Tests
{
    /// <summary>Timed events, leaderboards and power chests, daily counters, the mailbox and the popups.</summary>
    public class EventTests
    {
        /// <summary>
        /// Every Start and Restart here signs in with this name, so a restart finds the hero
        /// created before it on the same server.
        /// </summary>
        private const string Account = "events";

        /// <summary>
        /// Checks that the login extras drive the schedule: which buttons run, their discounts,
        /// reward overrides, and whether a seven-day version change restarts the sign-in count.
        /// </summary>
        [Fact]
        public void EventScheduleFromSelectHeroRefreshAndPushSetsListDiscountsRewardsVersionAndDay()
        {
            var first = NewHero(out _);
            var ed = EDActivityManager.Instance;
            // The sign-in push moves ActivityDay to 1, so the reset to 0 after the restart below
            // can be seen.
            first.Server.Push("needRefreshSignUp");
            first.Until(() => ed.ActivityDay == 1);
            // The override is sent as JSON text; Type "Honor" must come out as
            // CommonRewardType.Honour, and 1500.9 must be read as 1500 after the int cast.
            var pvpReward = new JsonObject { ["activityType"] = "pvpActivity", ["secondId"] = 2, ["reward"] = "[{\"Type\":\"Honor\",\"Value\":1500.9}]" };
            // btn_petTence begins a day from now, so it is left out of ActivityKeyList and
            // PetDiscount keeps the 0.5 asserted below. btn_sevenDay carries version 1.
            Extra(first, "activityKey", ActivityKey(new JsonArray(pvpReward), "btn_melten,-1,2,0.8,0", "btn_petTence,1,3,0.6,0",
                "btn_dungeonDouble,-1,1,1,0", "btn_geniusTence,-1,1,0.7,0", "btn_sevenDay,-1,6,1,1"));
            // The restart keeps the same folder, so the login reads the new extras while local
            // saves stay.
            var game = Restart(first, false);
            ed = EDActivityManager.Instance;
            Assert.Equal(new[] { "btn_melten", "btn_dungeonDouble", "btn_geniusTence", "btn_sevenDay" }, ed.ActivityKeyList);
            Assert.Equal(new[] { 0.8f, 0.5f, 0.7f }, new float[] { ed.MakeDiscount, ed.PetDiscount, ed.GeniusDiscount });
            Assert.True(ed.IsDungeonRewardDouble && ed.IsInGeniusActivity && !ed.IsInPetActivity);
            var reward = EDTotalRankManager.Instance.PvpDamageRewardInfo.Find(t => t.ID == 2).theReward;
            Assert.Equal(CommonRewardType.Honour, reward.RewardType);
            Assert.Equal(1500, (int)reward.RewardNum);
            Assert.Equal(0, (int)ed.ActivityDay); // the newer seven-day version started the event again

            // The null rewards become an empty array in ActivityKey, which clears the pvp override
            // entry.
            Extra(game, "activityKey", ActivityKey(null, "btn_pvpDouble,-1,1,1,0", "btn_sevenDay,-1,6,1,1"));
            game.Server.Push("isAlive", new JsonObject { ["isSuccess"] = true }); // the client answers with "refresh"
            game.Until(() => ed.IsPvpRewardDouble);
            Assert.Equal(new[] { "btn_pvpDouble", "btn_sevenDay" }, ed.ActivityKeyList);

            // petTence now runs from two days ago to three days ahead, so its 0.6 applies. melten
            // ended yesterday (-3 to -1), so make-equip is off. sevenDay keeps version 1 and gets
            // new dates.
            Extra(game, "activityKey", ActivityKey(null, "btn_petTence,-2,3,0.6,0", "btn_melten,-3,-1,0.9,0", "btn_sevenDay,-2,6,1,1"));
            NextDay(game); // needRefreshCommonData with the schedule, and needRefreshSignUp
            // The heartbeat pushes from NextDay bring both the schedule and the sign-in, so the
            // wait covers both.
            game.Until(() => ed.IsInPetActivity && ed.ActivityDay == 1);
            Assert.Equal(0.6f, (float)ed.PetDiscount);
            Assert.False(ed.IsMakeEquipActivity);
            // GetShowActivity lists only the entries whose dates cover now.
            Assert.Equal(new[] { "btn_petTence", "btn_sevenDay" }, ed.GetShowActivity().Select(a => a.ButtonName));
            using (Restart(game, false))
                Assert.Equal(1, (int)EDActivityManager.Instance.ActivityDay); // the same version again resets nothing
        }

        /// <summary>
        /// Checks that each claim pays once, that a day not yet reached pays nothing, and that a
        /// gift code redeems once.
        /// </summary>
        [Fact]
        public void EventRewardsClaimSevenDayLoginAndFirstPurchaseOnceAndRedeemAGiftCode()
        {
            using (var game = NewHero(out var hero))
            {
                var ed = EDActivityManager.Instance;
                var cast = Listen();
                // Toasts are read from ShortPopUpWindow's recorded MessageList.
                RecordWindows("ShortPopUpWindow");
                game.Server.Push("needRefreshSignUp");
                game.Until(() => ed.ActivityDay == 1);
                Assert.True(ed.HasNewActivity);
                // Gold goes through a float cast before the int cast, as at every gold read in
                // these tests.
                int diamond = hero.Diamond, gold = (int)(float)hero.Gold;
                // The repeat claim of day 1 and the claim of day 2 add nothing, so the totals are
                // day 1's 50 diamonds and 5000 gold.
                ed.GetReward(ed.SevenDayLogInActivityDic[1]);
                ed.GetReward(ed.SevenDayLogInActivityDic[1]);
                ed.GetReward(ed.SevenDayLogInActivityDic[2]); // day 2 has not come
                Assert.Equal(diamond + 50, (int)hero.Diamond);
                Assert.Equal(gold + 5000, (int)(float)hero.Gold);
                Assert.False(ed.HasNewActivity);
                Assert.Contains("GetActivityReward", cast);

                // Item 17 is counted before the first-purchase claim, which adds one of it and 100
                // more diamonds (50 + 100 = 150 over the start).
                var voucher = ItemManager.Instance.AllItemDic[17];
                int items = hero.ItemInfoList[voucher];
                ed.GetFristBuyReward();
                Assert.Equal(diamond + 150, (int)hero.Diamond);
                Assert.Equal(items + 1, (int)hero.ItemInfoList[voucher]);
                Assert.True(ed.GetActivityInfo("btn_firstBuy").IsEnd);

                // Every write to the server store in these tests takes its lock.
                lock (game.Server.Store) game.Server.Store.GiftCodes["GIFT2024"] = GameStore.Reward("Diamond", 88);
                ed.SendChangeCode("GIFT2024");
                // The wait for the exchangeGift cast lets the toast below come from the server's
                // answer.
                game.Until(() => cast.Contains("exchangeGift"));
                Assert.Equal("兑换成功，奖励已发送到邮箱", Toast());
                // The second redemption is refused. Only its toast changes, and Assert.Single
                // shows that no second exchangeGift cast arrived.
                ed.SendChangeCode("GIFT2024");
                game.Until(() => Toast() == "该兑换码已使用");
                Assert.Single(cast, "exchangeGift");
            }
        }

        /// <summary>
        /// Checks that the event save is uploaded and comes back from the server in a new data
        /// folder.
        /// </summary>
        [Fact]
        public void EventSaveIsUploadedAndRestoredFromRecovery()
        {
            var first = NewHero(out var hero);
            var ed = EDActivityManager.Instance;
            first.Server.Push("needRefreshSignUp");
            first.Until(() => ed.ActivityDay == 1);
            ed.GetReward(ed.SevenDayLogInActivityDic[1]);
            ed.GetFristBuyReward();
            first.Frames(260); // "activityData" goes out with the 5 s upload cache
            // UploadText gives "" until the upload exists, so this wait simply keeps failing until
            // the flag arrives.
            first.Until(() => UploadText(first, hero, "activityData", "SevenDayActivity").Contains("\"IsFirstBuyGet\":true"));
            Assert.Contains("{\"ID\":1,\"IsReceived\":true}", UploadText(first, hero, "activityData", "SevenDayActivityInfo"));
            // A new folder has no local saves, so the day, the first-buy flag and the claims must
            // come from recovery.
            using (var game = Restart(first, true))
            {
                ed = EDActivityManager.Instance;
                Assert.Equal(1, (int)ed.ActivityDay);
                Assert.True(ed.IsFirstBuyGet);
                Assert.True((bool)ed.SevenDayLogInActivityDic[1].IsReceived);
                Assert.False((bool)ed.SevenDayLogInActivityDic[2].IsReceived);
            }
        }

        /// <summary>
        /// Checks leaderboard caching and power chests: a claim pays once, a chest above the hero's
        /// power pays nothing, and claims are restored from the server.
        /// </summary>
        [Fact]
        public void LeaderboardsAskTheServerOnceAMinuteAndPowerChestsAreClaimedOnceAndRestored()
        {
            var first = NewHero(out var hero);
            var asked = new List<string>();
            // The server calls Log as it receives each message; both the callback and the test's
            // reads lock the list.
            first.Server.Log = line => { lock (asked) asked.Add(line); };
            var rank = EDTotalRankManager.Instance;
            var cast = Listen();
            var boards = new[] { "getPowerRank", "getActivityPowerRank", "getStageRank", "getBonusRank", "getPvpDamageRank", "getGuildTotalPowerRank" };
            rank.GetPowerRank(); rank.GetActivityPowerRank(); rank.GetStageRank();
            rank.GetBonusRank(); rank.GetPvpDamageRank(); rank.GetGuildPowerRank();
            // Each board casts its own name on "Data" when its answer is in, so the wait ends once
            // all six are filled.
            first.Until(() => boards.All(cast.Contains));
            // The new hero is alone on the new server, so it is first on every board.
            Assert.Equal(hero.HeroUUID, rank.PowerRank[0].HeroUUID);
            Assert.Equal(1, rank.PowerRank[0].PowerRank);
            Assert.Equal(1, rank.StageRank[0].StageRank);
            Assert.Equal(1, rank.BonusRank[0].BonusRank);
            Assert.Equal(1, rank.ActivityPowerRank[0].CurrentRank);
            Assert.Equal(hero.HeroUUID, rank.PvpDamageRank[0].HeroUUID);
            Assert.NotNull(rank.MyGuild);
            Assert.Equal(new[] { 1, 1, 1, 1 }, new int[] { hero.PowerRank, hero.StageRank, hero.BonusRank, hero.PvpDamageRank });
            cast.Clear();
            rank.GetPowerRank(); // within the minute: from the cache, at once
            // The cached call casts at once, with no frame run.
            Assert.Equal(new[] { "getPowerRank" }, cast);
            first.Frames(10);
            // Ten frames give a request time to reach the server. Only one getPowerRank is logged,
            // so the cached call sent nothing.
            lock (asked) Assert.Single(asked, "<- getPowerRank");
            // 3001 frames at the default 0.02 s make 60.02 s, just past the minute.
            first.Frames(3001); // a minute on, it asks again
            rank.GetPowerRank();
            first.Until(() => { lock (asked) return asked.Count(a => a == "<- getPowerRank") == 2; });

            // Confirming the new points raises TotalPower, and chest 1's CurrentValue must follow
            // it.
            hero.AddExp(300);
            hero.AddAttri(FLAttri.Strength, 5);
            hero.ConfirmUnsavedAttri();                     // the chests follow the new power
            Assert.Equal((int)hero.TotalPower, (int)rank.AllRankChestInfo[1].CurrentValue);
            Assert.True(rank.HasPowerRankPrice);
            int diamond = hero.Diamond;
            rank.GetChestReward(rank.AllRankChestInfo[1]);
            rank.GetChestReward(rank.AllRankChestInfo[1]);
            rank.GetChestReward(rank.AllRankChestInfo[4]); // far above the hero's power
            // Only the first claim of chest 1 pays, giving 50 diamonds. After that no chest can be
            // claimed.
            Assert.Equal(diamond + 50, (int)hero.Diamond);
            Assert.False(rank.HasPowerRankPrice);
            first.Until(() => UploadText(first, hero, "powerRankReward", "PowerRankReward").Contains("{\"ID\":1,\"IsReceived\":true}"));
            using (var game = Restart(first, true))
            {
                Assert.True((bool)EDTotalRankManager.Instance.AllRankChestInfo[1].IsReceived);
                Assert.False((bool)EDTotalRankManager.Instance.AllRankChestInfo[2].IsReceived);
            }
        }

        /// <summary>
        /// Checks the daily limits with privilege 1, vouchers used before diamonds, refusal at the
        /// limit, the daily reset and restore from the server.
        /// </summary>
        [Fact]
        public void DailyCountersFollowTableAndPrivilegeBuyExtraAttemptsResetDailyAndAreRestored()
        {
            // The test uses its own server so that the privilege extra is in place before the
            // first login.
            var server = GameServerHost.Start();
            lock (server.Store) server.Store.LoginExtras["privilege"] = 1;
            var first = new Game(server).Start(Account);
            var hero = first.CreateHero(HeroType.Warrior, "daily");
            var daily = DailyDataManager.Instance;
            // The starting counts are asserted here, and the trace below builds on them.
            Assert.Equal(new[] { 5, 3, 5 }, new int[] { daily.LeftStageRushTime, daily.LeftDungeonStageRushTime, daily.LeftPvpRushTime });
            Assert.Equal(new[] { 3, 2, 3 }, new int[] { daily.LeftStageRushBuyTime, daily.LeftDungeonStageRushBuyTime, daily.LeftPvpBuyTime });
            RecordWindows("NormalMessagePopup", "ShortPopUpWindow");
            var voucher = ItemManager.Instance.AllItemDic[21];
            hero.AddNewItem(voucher, 1);
            hero.Diamond = 1000;
            var cast = Listen();
            Buy(PurchaseTimesType.Dungeon); // the voucher goes first
            // The voucher buys dungeon attempt 3→4 with diamonds still at 1000, and the buy count
            // stays at 2.
            Assert.Equal(new[] { 4, 0, 1000, 2 }, new int[] { daily.LeftDungeonStageRushTime, hero.ItemInfoList[voucher], hero.Diamond, daily.LeftDungeonStageRushBuyTime });
            Assert.Contains("purchaseTimeSuccess", cast);
            Buy(PurchaseTimesType.Dungeon);
            Buy(PurchaseTimesType.Dungeon);
            // The next two buys cost 150 diamonds together (1000→850) and use both buy counts
            // (2→0), bringing attempts to 6.
            Assert.Equal(new[] { 6, 850, 0 }, new int[] { daily.LeftDungeonStageRushTime, hero.Diamond, daily.LeftDungeonStageRushBuyTime });
            // With no buy count left, the purchase is refused with a toast, and attempts and
            // diamonds do not move.
            Buy(PurchaseTimesType.Dungeon);
            Assert.Equal("地牢挑战今日次数已用完！", Toast());
            Assert.Equal(new[] { 6, 850 }, new int[] { daily.LeftDungeonStageRushTime, hero.Diamond });
            Buy(PurchaseTimesType.Stage);
            Buy(PurchaseTimesType.Pvp);
            // A stage buy and a pvp buy take another 100 diamonds together (850→750).
            Assert.Equal(new[] { 6, 6, 750 }, new int[] { daily.LeftStageRushTime, daily.LeftPvpRushTime, hero.Diamond });

            daily.LeftStageRushTime = 0; // the day's sweeps are used
            NextDay(first);
            first.Until(() => daily.LeftStageRushTime == 5);
            // The day's reset restores the buy counts to 3, 2 and 3. The six dungeon attempts stay
            // as they were.
            Assert.Equal(new[] { 3, 2, 3, 6 }, new int[] { daily.LeftStageRushBuyTime, daily.LeftDungeonStageRushBuyTime, daily.LeftPvpBuyTime, daily.LeftDungeonStageRushTime });
            first.Until(() => UploadText(first, hero, "dailyResetData", "DailyResetData").Contains("\"LeftStageRushTime\":5"));

            var asked = new List<string>();
            // The log is set before the restart so that the confirmRefresh sent after sign-in is
            // caught.
            server.Log = line => { lock (asked) asked.Add(line); };
            // In the new folder the counters come from the dailyResetData upload.
            using (var game = Restart(first, true))
            {
                daily = DailyDataManager.Instance;
                Assert.Equal(new[] { 5, 6, 6 }, new int[] { daily.LeftStageRushTime, daily.LeftDungeonStageRushTime, daily.LeftPvpRushTime });
                Assert.Equal(2, (int)daily.LeftDungeonStageRushBuyTime);
                game.Until(() => { lock (asked) return asked.Contains("<- confirmRefresh"); });
            }
        }

        /// <summary>
        /// Checks the mailbox: a single claim is not asked twice, the batch claim skips
        /// compensation and purchase mails, and new mail is flagged.
        /// </summary>
        [Fact]
        public void MailboxListsMailsClaimsOneOnceClaimsTheRestInBatchAndMarksNewMail()
        {
            using (var game = NewHero(out var hero))
            {
                var box = MailBoxManager.Instance;
                var cast = Listen();
                RecordWindows("ShortPopUpWindow");
                box.AskForServerData();
                // An empty box answers with a ZeroMail cast.
                game.Until(() => cast.Contains("ZeroMail"));
                Assert.False(box.IsNewMailInBox);

                game.Server.AddMail(hero.HeroUUID, "奖励", "钻石", GameStore.Reward("Diamond", 100));
                // The flag rises without AskForServerData, from the server's own notice of the
                // added mail.
                game.Until(() => box.IsNewMailInBox);
                game.Server.AddMail(hero.HeroUUID, "奖励", "金币", GameStore.Reward("Gold", 500));
                // The last argument sets the mail type. Compensate and Purchase mails are the ones
                // the batch claim leaves alone.
                game.Server.AddMail(hero.HeroUUID, "补偿", "维护补偿", GameStore.Reward("Diamond", 30), "Compensate");
                game.Server.AddMail(hero.HeroUUID, "充值成功", "60钻石礼包", GameStore.Reward("Diamond", 60), "Purchase");
                box.AskForServerData();
                game.Until(() => box.CurrentMailDataList.Count == 4);
                // The indexes follow the order the mails were added, as the sums show: mails 0 and
                // 2 give 100 + 30 = 130 diamonds.
                var mails = box.CurrentMailDataList.ToList();
                int diamond = hero.Diamond, gold = (int)(float)hero.Gold;

                box.TryReceiveAMail(mails[0]);
                box.TryReceiveAMail(mails[0]); // within 5 s: not asked again
                game.Until(() => mails[0].IsReceived);
                box.TryReceiveAMail(mails[2]);
                game.Until(() => cast.Contains("ReceiveCompensateMail"));
                Assert.True(mails[2].IsReceived);
                Assert.Equal(diamond + 130, (int)hero.Diamond);

                // The batch claim toasts that compensation and purchase mails must be claimed by
                // hand. It then claims only the gold mail, so diamonds stay at +130 and mail 3
                // stays unclaimed.
                box.TryReceiveAllMails();
                Assert.Equal("补偿或购买邮件请手动领取！", Toast());
                game.Until(() => mails[1].IsReceived);
                Assert.Equal(gold + 500, (int)(float)hero.Gold);
                Assert.False(mails[3].IsReceived);
                Assert.Equal(diamond + 130, (int)hero.Diamond);

                // A single claim of the purchase mail still works and casts ReceivePurchaseMail.
                box.TryReceiveAMail(mails[3]);
                game.Until(() => cast.Contains("ReceivePurchaseMail"));
                Assert.True(mails[3].IsReceived);
            }
        }

        /// <summary>
        /// Checks the better-gear offers, the power toast, which popups close on a mask tap, and
        /// the quit prompt on Escape.
        /// </summary>
        [Fact]
        public void PopupsOfferBetterGearShowPowerChangesCloseOnMaskTapAndTheBackKeyQuits()
        {
            using (var game = NewHero(out var hero))
            {
                // Init is called so that new gear in the bag raises the offer popups.
                PopupManager.Instance.Init();
                RecordWindows("NormalMessagePopup", "ShortPopUpWindow", "ChangeEquipPopup", "ChangeFashionPopup");
                var ui = MMUIManager.Instance;
                // A gold piece made for the hero's class, added while MeltWindow is open, brings
                // the confirm box. Its yes opens ChangeEquipPopup with the piece's slot.
                var equip = EquipManager.Instance.CreateEquipMatchCurHero(1, EquipColor.Gold);
                ui.OpenWindow("MeltWindow");
                hero.AddNewEquipToBag(equip);
                Assert.Equal(Localization.Get("getBetterEquip"), Args("NormalMessagePopup")["content"]);
                ((Action)Args("NormalMessagePopup")["action_yes"])();
                Assert.Equal(equip.EquipPosition.ToString(), Args("ChangeEquipPopup")["EquipPosition"]);

                hero.WearEquip(equip); // as the change-equipment popup does
                Assert.True(ui.IsWindowOpen("ShortPopUpWindow"));
                Assert.Equal(true, Args("ShortPopUpWindow")["PowerChange"]);
                Assert.NotEmpty((List<string>)Args("ShortPopUpWindow")["MessageList"]);

                ui.CloseWindow("MeltWindow");
                ui.OpenWindow("StoreWindow");
                // The first Warrior outfit in the table, copied, is added while StoreWindow is
                // open.
                var fashion = FashionManager.Instance.GetFashionCopy(LocalData.Instance.FashionDataList.First(f => f.HeroType == "Warrior").ID);
                hero.AddNewFashionToBag(fashion);
                Assert.Equal("获得了崭新的时装，赶紧去穿上吧！", Args("NormalMessagePopup")["content"]);
                ((Action)Args("NormalMessagePopup")["action_yes"])();
                Assert.Equal(fashion.FaPosition, Args("ChangeFashionPopup")["FashionPosition"]);

                new GameObject("UICamera").AddComponent<Camera>(); // the scene's UI camera
                Tap(game, "NormalMessagePopup"); // a confirm box does not close on an outside tap
                Assert.True(ui.IsWindowOpen("NormalMessagePopup"));
                // The toast closes on a mask tap, unlike the confirm box above.
                Tap(game, "ShortPopUpWindow");
                Assert.False(ui.IsWindowOpen("ShortPopUpWindow"));

                ui.CloseWindow("NormalMessagePopup");
                // Escape brings the quit confirm. Its yes must stop the application.
                Input.PressKey(KeyCode.Escape);
                game.Frames(1);
                Assert.Equal(Localization.Get("sureQuitGame"), Args("NormalMessagePopup")["content"]);
                Assert.True(Application.isPlaying);
                ((Action)Args("NormalMessagePopup")["action_yes"])();
                Assert.False(Application.isPlaying);
            }
        }

        /// <summary>Starts the game on a new server and creates a hero.</summary>
        private static Game NewHero(out HeroInfo hero)
        {
            // With no server passed, Game starts a fresh one.
            var game = new Game().Start(Account);
            hero = game.CreateHero(HeroType.Warrior, "eventhero");
            return game;
        }

        /// <summary>
        /// Quits as the app does (local saves written, the link closed) and starts again on the same server, selecting
        /// the hero; in a new data folder the hero comes back from the server's recovery data.
        /// </summary>
        private static Game Restart(Game game, bool newFolder)
        {
            // 260 frames make 5.2 s, past the 5 s upload cache. The wait then makes sure the
            // server holds heroCommonData, so recovery in the new folder has a hero to restore.
            if (newFolder)
            {
                game.Frames(260); // the cached uploads go out every 5 s
                game.Until(() => game.Server.GetUpload(User.Me.CurHero.HeroUUID, "heroCommonData") != null);
            }
            // A null folder makes the harness keep the current one, so local saves survive.
            var again = game.Restart(Account, newFolder ? Game.NewDataFolder() : null);
            again.SelectHero();
            return again;
        }

        /// <summary>Moves the server's clock a day on; its next heartbeat brings the new day's pushes.</summary>
        private static void NextDay(Game game)
        {
            // Moving only the server clock lets the client see a new day on the next push.
            lock (game.Server.Store) game.Server.Store.Clock = () => DateTimeOffset.Now.AddDays(1);
            // A 50 ms heartbeat brings the day's pushes within a few frames.
            game.Server.HeartBeatPeriod = TimeSpan.FromMilliseconds(50);
        }

        private static void Extra(Game game, string key, JsonNode value)
        {
            // The value is read by later logins and refreshes, which is why the tests restart or
            // push after setting one.
            lock (game.Server.Store) game.Server.Store.LoginExtras[key] = value;
        }

        /// <summary>An "activityKey" as the server sends it: the schedule as JSON text ("button,fromDay,toDay,discount,version"
        /// entries, days from now), the reward overrides as an array.</summary>
        private static JsonObject ActivityKey(JsonArray rewards, params string[] entries)
        {
            // For example, "btn_melten,-1,2,0.8,0" becomes ButtonName and ActivityName btn_melten,
            // BeginDate one day ago, EndDate two days on, DiscountValue 0.8 and ActivityVersion 0.
            var list = new JsonArray();
            foreach (var p in entries.Select(e => e.Split(',')))
                list.Add(new JsonObject
                {
                    ["ButtonName"] = p[0], ["ActivityName"] = p[0], ["BeginDate"] = Day(p[1]), ["EndDate"] = Day(p[2]),
                    ["DiscountValue"] = double.Parse(p[3], CultureInfo.InvariantCulture), ["ActivityVersion"] = int.Parse(p[4]),
                });
            // activityKey is sent as a JSON string of the list rather than as an array, while
            // activityReward stays an array.
            return new JsonObject { ["activityKey"] = list.ToJsonString(), ["activityReward"] = rewards ?? new JsonArray() };
        }

        private static string Day(string days)
        {
            // The time of day is kept, so "-1" is exactly 24 hours ago and "0" is now.
            return DateTime.Now.AddDays(int.Parse(days)).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        private static string UploadText(Game game, HeroInfo hero, string eventName, string field)
        {
            // Any missing upload or field gives "".
            return game.Server.GetUpload(hero.HeroUUID, eventName)?[field]?.GetValue<string>() ?? "";
        }

        /// <summary>The keys cast on the "Data" channel from now on.</summary>
        private static List<string> Listen()
        {
            var keys = new List<string>();
            // The listener stays on for the rest of the test, so callers Clear the list to count
            // afresh.
            MessageManager.Instance.AddListener((key, hash) => keys.Add(key), "Data");
            return keys;
        }

        /// <summary>Windows without a view run as Lua windows; this stand-in script keeps the args each one opened with.</summary>
        private static void RecordWindows(params string[] windows)
        {
            var lua = LuaBehavManager.Instance.SharedLuaEnv;
            // Resetting the table drops args recorded by an earlier call.
            lua.DoString("EventTestArgs = {}");
            foreach (var w in windows)
                lua.DoString(w + " = { OnOpen = function(hash) EventTestArgs." + w + " = hash end }");
            MMUIManager.Instance.ClearAllLuaDelegate();
        }

        private static Hashtable Args(string window)
        {
            // The result is the hashtable from the window's latest open, or null if it has not
            // opened.
            return LuaBehavManager.Instance.SharedLuaEnv.Global.GetInPath<Hashtable>("EventTestArgs." + window);
        }

        private static string Toast()
        {
            // The joined messages are compared as one string, so a single message is compared as
            // itself.
            return string.Join("|", (List<string>)Args("ShortPopUpWindow")["MessageList"]);
        }

        /// <summary>Opens the purchase dialog and confirms it.</summary>
        private static void Buy(PurchaseTimesType type)
        {
            // PurchaseTimes opens a NormalMessagePopup, and its yes action is called at once to
            // confirm.
            DailyDataManager.Instance.PurchaseTimes(type);
            ((Action)Args("NormalMessagePopup")["action_yes"])();
        }

        /// <summary>A mouse press over the window's "mask" for one frame.</summary>
        private static void Tap(Game game, string window)
        {
            // The mask is found by path under UIRoot, so the window must be open when this runs.
            var mask = MMUIManager.Instance.UIRoot.Find(window + "/mask").gameObject;
            // Button 0 is pressed at the origin over the mask, and one frame lets the window
            // react.
            Input.PressMouse(0, Vector3.zero, mask);
            game.Frames(1);
        }
    }
}
