/*
 * Tests buying and the reward activities that depend on it against an in-process Game and server:
 * billing answers, cached orders delivered after a reconnect, gold bought with diamonds, top-up
 * tiers, time-limited events, the carnival, the growth fund and sign-in. Purchases go through Buy,
 * which starts a payment and then hands the paid answer. Events pushes the server's activity list
 * and waits until the client holds each version. The server store is read and written under its
 * lock. Refused closes a popup, runs an action and reports whether the popup came back, which is
 * how refusals are detected. Uploaded reads what the client last sent the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using FensaVel.UI;
using GameServer;
using IxdeZo.Data;
using Xunit;

namespace IxdeZo.Tests
{
    /// <summary>Products and billing, cached orders, gold, top-up tiers, time-limited events, carnival, fund, sign-in.</summary>
    public class PurchaseTests
    {
        const string P6 = "com.ixdezo.diamond6";    // Price 6: 60 diamonds, 60 more on the first purchase, 6 later

        [Fact]
        public void BillingAnswersUnpaidAndOnlyTheTestsPaidAnswerBuysThroughAPurchaseMail()
        {
            using (var game = new Game())
            {
                game.Start("buyer");
                var hero = game.CreateHero(HeroType.Warrior, "buyer");
                // Listening starts before buying so the "purchaseDiamond" message of the delivery
                // is caught.
                var events = Listen();
                var product = PurchaseManager.Instance.ProductDic[P6];
                Assert.Equal("60钻石礼包", product.ProductName);
                // Before any purchase the product is worth 120, that is 60 plus the first-purchase
                // bonus of 60; after one purchase it drops to 66.
                Assert.Equal(120, (int)product.TotalValue);
                Assert.Same(product, SDKPayMentManager.Instance.AllPurchaseList[P6]);
                int diamonds = hero.Diamond;

                // The popup is closed first so the wait below sees one opened by this purchase.
                MMUIManager.Instance.CloseWindow("ShortPopUpWindow");
                SDKPayMentManager.Instance.StartPurchase(product);
                string order = PlayerPrefsX.GetString(hero.BaseKey + "_CurrentOrderId", "");
                // The order id is 14 digits, then the hero's UUID, then the fixed suffix.
                Assert.Matches("^[0-9]{14}" + hero.HeroUUID + "diamond60000$", order);
                Assert.Contains("SDKBilling.Pay(" + P6 + ", " + order + ", 60钻石礼包, 内含600钻石及赠品, 6)", SDKRecorder.Calls);
                game.Until(() => MMUIManager.Instance.IsWindowOpen("ShortPopUpWindow"));
                game.Frames(20);
                // The unpaid answer delivers nothing: diamonds and the server's purchase count are
                // unchanged, and the product id stays in prefs for a later delivery.
                Assert.Equal(diamonds, (int)hero.Diamond);
                Assert.Equal(0, OnServer(game, s => s.Hero(hero.HeroUUID).PurchaseTimes.Count));
                Assert.Equal(P6, PlayerPrefsX.GetString(hero.BaseKey + "_CurrentProductId", ""));

                // The paid answer adds 120 diamonds and counts one purchase. It clears the stored
                // order id (the "x" default tells "" apart from a missing key) and leaves no
                // purchase mail on the server.
                SDKPayMentManager.Instance.GetMsgFromSDK("{\"ProductID\":\"" + P6 + "\"}");
                game.Until(() => events.Contains("purchaseDiamond"));
                Assert.Equal(diamonds + 120, (int)hero.Diamond);
                Assert.Equal(1, (int)product.PurchaseTimes);
                Assert.Equal(66, (int)product.TotalValue);
                Assert.Equal("", PlayerPrefsX.GetString(hero.BaseKey + "_CurrentOrderId", "x"));
                Assert.Equal(0, OnServer(game, s => PurchaseMails(s, hero)));
            }
        }

        [Fact]
        public void LostRequestIsResentAfterAReconnectAndAPaidCachedOrderIsDeliveredThenClaimedOnRefresh()
        {
            using (var game = new Game())
            {
                game.Start("cache");
                var hero = game.CreateHero(HeroType.Mage, "cache");
                var events = Listen();
                // The gift code is added under the store's lock, and the wait below shows that the
                // code sent while offline reached the server after reconnecting.
                lock (game.Server.Store) game.Server.Store.GiftCodes["GIFT8"] = GameStore.Reward("Gold", 800);
                Reconnect(game, () => EDActivityManager.Instance.SendChangeCode("GIFT8"));   // sent while the link is down
                game.Until(() => OnServer(game, s => s.Hero(hero.HeroUUID).UsedGiftCodes.Contains("GIFT8")));

                int diamonds = hero.Diamond;
                MMUIManager.Instance.CloseWindow("ShortPopUpWindow");
                SDKPayMentManager.Instance.StartPurchase(PurchaseManager.Instance.ProductDic[P6]);
                game.Until(() => MMUIManager.Instance.IsWindowOpen("ShortPopUpWindow"));
                string order = PlayerPrefsX.GetString(hero.BaseKey + "_CurrentOrderId", "");
                // Caching the order locally makes TryResendCachedOrder query it; the server finds
                // it unpaid, so no mail is made.
                new CachedOrder(User.Me.UserId, order, hero.HeroUUID).CacheToLocalData();
                GameManager.Instance.TryResendCachedOrder();           // "queryOrder": unpaid, nothing delivered
                game.Until(() => !ServerManager.Instance.IsWaiting);
                Assert.Equal(0, OnServer(game, s => PurchaseMails(s, hero)));
                game.Server.PayOrder(order, P6);                        // the test marks the order paid
                ServerManager.Instance.CacheOrder.Send();
                // Once paid, resending yields one purchase mail, but the diamonds only arrive when
                // the mail is claimed.
                game.Until(() => OnServer(game, s => PurchaseMails(s, hero)) == 1);
                Assert.Equal(diamonds, (int)hero.Diamond);

                Reconnect(game, null);                                  // the refresh claims the purchase mail of the pending order
                game.Until(() => events.Contains("purchaseDiamond"));
                Assert.Equal(diamonds + 120, (int)hero.Diamond);
                Assert.Equal("", PlayerPrefsX.GetString(hero.BaseKey + "_CurrentOrderId", "x"));
                // The count is read 30 frames after the diamonds arrived, so it includes any
                // delivery made in that time.
                game.Frames(30);
                Assert.Equal(1, OnServer(game, s => s.Hero(hero.HeroUUID).PurchaseTimes[P6]));
            }
        }

        [Fact]
        public void GoldIsBoughtOnceOrFiveTimesPricedByTheDailyCountUntilCountOrDiamondsRunOut()
        {
            using (var game = new Game())
            {
                game.Start("gold");
                var hero = game.CreateHero(HeroType.Archer, "gold");
                var gm = PurchaseGoldManager.Instance;
                float gold = hero.Gold;
                hero.Diamond = 1000;
                // The first buy costs 10 and pays the offline bonus for 180. Each buy raises the
                // lifetime count PurchaseGoldNum by one.
                gm.BuyOnce();
                Assert.Equal(990, (int)hero.Diamond);
                Assert.Equal(gold + OfflineBonusManager.Instance.GetOfflineBonus(180).Gold, (float)hero.Gold);
                Assert.Equal(1, (int)GameStatisticsData.Instance.PurchaseGoldNum);
                // At VIP 0 the daily limit leaves two buys, so a five-buy is refused without
                // charging.
                Assert.True(Refused(gm.BuyFive));                      // VIP 0: 3 a day, 2 left
                Assert.Equal(990, (int)hero.Diamond);

                PrivilegeManager.Instance.UserPrivilege = 2;           // 7 a day
                gold = hero.Gold;
                // All five buys pay the bonus for 181, that is 180 plus the lifetime count of 1
                // when the batch started.
                gm.BuyFive();                                          // the 2nd to 6th: 20+30+40+50+80
                Assert.Equal(770, (int)hero.Diamond);
                Assert.Equal(gold + 5 * OfflineBonusManager.Instance.GetOfflineBonus(181).Gold, (float)hero.Gold);
                hero.Diamond = 99;
                // The seventh buy costs 100, so 99 diamonds is refused with NormalMessagePopup.
                Assert.True(Refused(gm.BuyOnce, "NormalMessagePopup")); // the 7th costs 100
                hero.Diamond = 100;
                gm.BuyOnce();
                Assert.Equal(0, (int)hero.Diamond);
                hero.Diamond = 100;
                Assert.True(Refused(gm.BuyOnce));                      // used up
                Assert.Equal(100, (int)hero.Diamond);
                Assert.Equal(8, (int)DailyDataManager.Instance.PurchaseGoldTime_Num);

                GameStatisticsData.Instance.PurchaseGoldNum = 119;
                // The gold per buy follows GetOfflineBonus(180 + PurchaseGoldNum) up to 300: a
                // count of 119 gives 299, and 500 is held at 300.
                Assert.Equal(OfflineBonusManager.Instance.GetOfflineBonus(299).Gold, gm.RewardGoldOnce);
                GameStatisticsData.Instance.PurchaseGoldNum = 500;
                Assert.Equal(OfflineBonusManager.Instance.GetOfflineBonus(300).Gold, gm.RewardGoldOnce);
            }
        }

        [Fact]
        public void TopUpsFillTheTiersWhileTheEventIsOnAndEachTierIsClaimedOnce()
        {
            using (var game = new Game())
            {
                game.Start("topup");
                var hero = game.CreateHero(HeroType.Knight, "topup");
                var pam = PurchaseActivityManager.Instance;
                // With the event off, the purchase adds nothing to the sums.
                Buy(game, P6);                                          // the event is off: not counted
                Assert.Equal(0, (int)pam.PurchaseActivitySumValue);
                Events(game, "btn_sumDiamond:1");
                Buy(game, P6);
                // With the event on, the purchase's price of 6 goes into both the event sum and
                // the daily sum, completing tier 1 but not tier 2.
                Assert.Equal(6, (int)pam.PurchaseActivitySumValue);
                Assert.Equal(6, (int)pam.DailyPurchaseSumValue);
                var tier = pam.SumUpAcitvityList[1];
                Assert.True(tier.IsCompleted && pam.HasNewSumUp && pam.HasNewDailyDiamond);
                Assert.False(pam.SumUpAcitvityList[2].IsCompleted);
                int diamonds = hero.Diamond;
                float gold = hero.Gold;
                // Claiming twice pays once: 50 diamonds and 10000 gold.
                EDActivityManager.Instance.GetReward(tier);
                EDActivityManager.Instance.GetReward(tier);
                Assert.Equal(diamonds + 50, (int)hero.Diamond);
                Assert.Equal(gold + 10000, (float)hero.Gold);
                Assert.False(pam.HasNewSumUp);
                game.Until(() => Uploaded(game, "purchaseActivityData", "SumUpDiamond").Contains("{\"ID\":1,\"IsReceived\":true}"));
                Assert.Equal(7, JsonNode.Parse(Uploaded(game, "purchaseSevenDaily", "PurchaseSevenDaily")).AsArray().Count);
                // Waiting for the diamond upload makes the server's copy current before the
                // restart on an empty data folder restores from it.
                game.Until(() => Uploaded(game, "heroCommonData", "Diamond") == hero.Diamond.ToString());
                game.Restart("topup", Game.NewDataFolder()).SelectHero();   // a new device: the server's copy
                pam = PurchaseActivityManager.Instance;
                Assert.True(pam.DailyDiamondList[1].IsCompleted);

                // The server's new day clears the daily sum and the daily tier but keeps the event
                // sum of 6.
                game.Server.Push("needRefreshSignUp");                  // the server's new day
                game.Until(() => pam.DailyPurchaseSumValue == 0);
                Assert.False(pam.DailyDiamondList[1].IsCompleted);
                Assert.Equal(6, (int)pam.PurchaseActivitySumValue);

                // The plate's cost and rewards follow the use count: at the start it costs 10 for
                // 20 and 10000, and at use 9 it costs 200 for 400 and 200000.
                Assert.Equal(10, (int)pam.CurrentCost);                 // the plate by use count
                Assert.Equal(new[] { 20, 10000 }, pam.CurrentRewardInfoList.Select(r => (int)r.Reward.RewardNum));
                Assert.Equal(1, (int)pam.LeftTime);
                pam.CurrentPlateTime = 9;
                Assert.Equal(200, (int)pam.CurrentCost);
                Assert.Equal(new[] { 400, 200000 }, pam.CurrentRewardInfoList.Select(r => (int)r.Reward.RewardNum));
                Assert.False(pam.HasNewPrivilegePlate);

                // The sums belong to the hero, so a second hero on the same account starts at 0.
                MMSDKBrige.Instance.LogoutCharacter(false);             // a new hero on the account starts at 0
                game.Until(() => !GameManager.IsGameStart && MMUIManager.Instance.IsWindowOpen("SelectHeroWindow"));
                game.CreateHero(HeroType.Mage, "topup2");
                Assert.Equal(0, (int)pam.PurchaseActivitySumValue);
            }
        }

        [Fact]
        public void TimeLimitedEventsCountWhileOnSellThePrivilegeGiftAndResetOnANewVersion()
        {
            using (var game = new Game())
            {
                game.Start("limited");
                var hero = game.CreateHero(HeroType.Warrior, "limited");
                var tlm = TimeLimitedGiftManager.Instance;
                // 50 diamonds is below the privilege gift's price of 100.
                hero.Diamond = 50;
                foreach (var button in new[] { "btn_priGift", "btn_totalLogin", "btn_totalCost", "btn_purchaseBack", "btn_pvpAccount", "btn_powerRank" })
                    Assert.Contains(button, EDActivityManager.Instance.AllActivityDic.Keys);
                Events(game, "btn_priGift:1", "btn_totalLogin:1", "btn_totalCost:1", "btn_purchaseBack:1", "btn_pvpAccount:1");
                Assert.True(tlm.IsInTotalPvpAccount);
                game.Server.Push("needRefreshSignUp");
                game.Until(() => tlm.TotalLoginDays == 1);
                Assert.True(tlm.HasNewTotalLogin);
                var gift = tlm.AllTimeLimitedGiftDic[1];
                Assert.True(Refused(() => EDActivityManager.Instance.GetReward(gift), "NormalMessagePopup"));  // VIP 0 < 1
                PrivilegeManager.Instance.UserPrivilege = 1;
                Assert.True(Refused(() => EDActivityManager.Instance.GetReward(gift), "NormalMessagePopup"));  // 50 < 100 diamonds
                Assert.Equal(0, (int)gift.CurrentPurchaseNum);
                // The purchase adds 120 to the 50 and counts 6 toward the total-purchase event.
                Buy(game, P6);                                          // 170 diamonds
                Assert.Equal(6, (int)tlm.TotalMoney);
                Assert.True(tlm.HasNewTotalPurchase);
                float gold = hero.Gold;
                // The gift costs 100, leaving 70, and pays 50000 gold; the 100 spent counts toward
                // the total-consume event.
                EDActivityManager.Instance.GetReward(gift);
                Assert.Equal(70, (int)hero.Diamond);
                Assert.Equal(gold + 50000, (float)hero.Gold);
                Assert.Equal(100, (int)tlm.TotalCostDiamond);
                Assert.True(tlm.HasNewTotalConsume);
                Assert.True(Refused(() => EDActivityManager.Instance.GetReward(gift)));   // no purchases left
                Assert.True(Refused(() => EDActivityManager.Instance.GetReward(tlm.AllTimeLimitedGiftDic[2]), "NormalMessagePopup"));  // no month card
                Assert.Equal(70, (int)hero.Diamond);
                gold = hero.Gold;
                // Item 1 pays 30 diamonds (70 to 100) and 5000 gold.
                EDActivityManager.Instance.GetReward(tlm.AllPurchaseInfo[1]);  // two table rows of ID 1: both rewards
                Assert.Equal((100, gold + 5000), ((int)hero.Diamond, (float)hero.Gold));

                // Only the privilege gift moves to version 2, so its purchase count resets while
                // the login days stay at 1.
                Events(game, "btn_priGift:2", "btn_totalLogin:1", "btn_totalCost:1", "btn_purchaseBack:1");
                Assert.Equal(0, (int)gift.CurrentPurchaseNum);
                Assert.Equal(1, (int)tlm.TotalLoginDays);
                game.Until(() => Uploaded(game, "timeLimitedGift", "CommonTimeLimitedActivity").Contains("\"PrivilegeGiftVersion\":2"));
                Assert.Contains("\"TotalMoney\":6", Uploaded(game, "timeLimitedGift", "CommonTimeLimitedActivity"));

                // A push that leaves an event out turns it off, so this purchase adds nothing to
                // TotalMoney.
                Events(game, "btn_priGift:2");                          // the total-purchase event is off: not counted
                Buy(game, P6);
                Assert.Equal(6, (int)tlm.TotalMoney);
            }
        }

        [Fact]
        public void CarnivalCountsDaysFromCreationTakesTasksAndPaysTheFinalPrizeOnDayNineAfterARestore()
        {
            var created = new DateTime(2030, 3, 10, 4, 0, 0);           // before 05:00: still the 9th's game day
            using (var game = new Game())
            {
                // The final prize is refused while the carnival is still running.
                TakeCarnivalTask(game, created);
                Assert.True(Refused(HappySevenDayManager.Instance.GetAllReward));

                At(game, created.AddDays(7).AddHours(1.5));            // the 17th 05:30: day 9
                // A fresh data folder, so the carnival state comes from the server: day 9, the
                // activity closed, one task received.
                var again = new Game(game.Server, Game.NewDataFolder()).Start("carnival");
                var hero = again.SelectHero();
                var hs = HappySevenDayManager.Instance;
                Assert.Equal(9, (int)hs.OpenDay);
                Assert.True(hs.IsActivityClose);
                Assert.Equal(1, (int)hs.TaskReceiveNum);
                int frags = hero.GeniusFragList[6];
                // Claiming twice grants genius fragment 6 once and closes the carnival.
                hs.GetAllReward();
                hs.GetAllReward();
                Assert.Equal(frags + 1, (int)hero.GeniusFragList[6]);
                Assert.True(hs.IsSevenDayClose);
            }
        }

        [Fact]
        public void CarnivalAsksTheServerForTheFinalPrizeAfterDayTen()
        {
            var created = new DateTime(2030, 3, 10, 6, 0, 0);
            using (var game = new Game())
            {
                TakeCarnivalTask(game, created);
                // Eleven days after creation the client, on starting with the same data folder,
                // asks the server for final prize 6, one piece.
                At(game, created.AddDays(10).AddHours(1));             // day 11
                new Game(game.Server, game.DataFolder).Start("carnival").SelectHero();
                game.Until(() => game.Server.GetUpload(User.Me.CurHero.HeroUUID, "happySevenReward") != null);
                var asked = game.Server.GetUpload(User.Me.CurHero.HeroUUID, "happySevenReward");
                Assert.Equal(6, (int)asked["Id"]);
                Assert.Equal(1, (int)asked["Num"]);
            }
        }

        [Fact]
        public void GrowthFundNeedsVipTwoAndDiamondsThenTiersCompleteByLevelAndAreClaimedOnce()
        {
            using (var game = new Game())
            {
                game.Start("fund");
                var hero = game.CreateHero(HeroType.Mage, "fund");
                var dfm = DevelopFundManager.Instance;
                hero.Diamond = 2000;
                // Buying the fund needs VIP 2 and 1000 diamonds; each refusal leaves the diamonds
                // as they were.
                Assert.True(Refused(dfm.PurchaseFund, "NormalMessagePopup"));    // VIP 0
                PrivilegeManager.Instance.UserPrivilege = 2;
                hero.Diamond = 999;
                Assert.True(Refused(dfm.PurchaseFund, "NormalMessagePopup"));    // 999 < 1000
                Assert.False(dfm.IsFundPurchase);
                Assert.Equal(999, (int)hero.Diamond);
                hero.Diamond = 1500;
                dfm.PurchaseFund();
                Assert.True(dfm.IsFundPurchase);
                // The fund costs 1000. Tier 1 is complete at once and pays 200 a single time, even
                // when claimed twice.
                Assert.Equal(500, (int)hero.Diamond);
                Assert.True(dfm.AllDevelopFundInfo[1].IsCompleted);
                Assert.False(dfm.AllDevelopFundInfo[2].IsCompleted);
                EDActivityManager.Instance.GetReward(dfm.AllDevelopFundInfo[1]);
                EDActivityManager.Instance.GetReward(dfm.AllDevelopFundInfo[1]);
                Assert.Equal(700, (int)hero.Diamond);
                hero.AddExp(4500);                                        // level 10
                // Reaching level 10 completes tier 2, and the fund's activity stays open.
                Assert.True(dfm.AllDevelopFundInfo[2].IsCompleted);
                Assert.True(dfm.IsFundAvailable);
                Assert.False(EDActivityManager.Instance.AllActivityDic["btn_fund"].IsEnd);
                game.Until(() => Uploaded(game, "developFund", "CommonFundDataList").Contains("{\"ID\":1,\"IsReceived\":true}"));
                Assert.Contains("\"IsFundPurchase\":true", Uploaded(game, "developFund", "CommonFundData"));
            }
        }

        [Fact]
        public void SignInOnceADayOpensAgainOnTheServersNewDayAndPaysEachChestOnce()
        {
            using (var game = new Game())
            {
                game.Start("sign");
                var hero = game.CreateHero(HeroType.Archer, "sign");
                var sm = SignUpManager.Instance;
                Assert.Equal(30, sm.SignUpPrizeList.Count);
                float gold = hero.Gold;
                // Tapping the first prize signs in for 1000 gold. A second sign-in the same day is
                // refused, and the first chest needs 2 sign-ins.
                sm.TryGetSignUpPrizeFromTappingPrizeIcon(0);
                Assert.Equal(gold + 1000, (float)hero.Gold);
                Assert.True(Refused(sm.GetASignUpPrize));
                Assert.True(Refused(sm.GetATotalSignUpPrize));             // 1 sign-in, the chest needs 2
                Assert.Equal(gold + 1000, (float)hero.Gold);

                game.Server.Push("needRefreshSignUp");
                game.Until(() => sm.isSignUpAvailable);
                // The new day's sign-in pays 2000 gold, reaching 2 sign-ins, and the chest pays 50
                // diamonds; the next chest needs 5.
                sm.GetASignUpPrize();
                Assert.Equal(gold + 3000, (float)hero.Gold);
                Assert.Equal(2, sm.TotalSignUpCount);
                int diamonds = hero.Diamond;
                sm.GetATotalSignUpPrize();
                Assert.Equal(diamonds + 50, (int)hero.Diamond);
                Assert.True(Refused(sm.GetATotalSignUpPrize));             // the next chest needs 5
                game.Until(() => Uploaded(game, "signUpSaveData", "SignUpSaveData").Contains("\"CurrentTotalSignUpPositionID\":1"));
                Assert.Contains("\"TotalSignUpCount\":2", Uploaded(game, "signUpSaveData", "SignUpSaveData"));

                // Day 30 draws a new prize list; the list holds its rows, also after a restart.
                sm.CurrentSignUpPositionID = 29;
                game.Server.Push("needRefreshSignUp");
                game.Until(() => sm.isSignUpAvailable);
                UnityEngine.Random.InitState(0);                           // draws list 4
                sm.GetASignUpPrize();
                // The redrawn list's first prize is 1400, and after the server's copy holds list 4
                // a restart keeps it.
                Assert.Equal((4, 1400), (sm.CurrentPrizeListID, sm.SignUpPrizeList[0].prizeValue));
                game.Until(() => Uploaded(game, "signUpSaveData", "SignUpSaveData").Contains("\"CurrentPrizeListID\":4"));
                game.Restart("sign").SelectHero();
                Assert.Equal(1400, SignUpManager.Instance.SignUpPrizeList[0].prizeValue);
            }
        }

        /// <summary>A carnival hero created at the server time given, who buys gold once and takes the day-1 task.</summary>
        static void TakeCarnivalTask(Game game, DateTime created)
        {
            // The clock is set before Start so the hero's creation time is this instant.
            At(game, created);
            game.Start("carnival");
            var hero = game.CreateHero(HeroType.Knight, "carnival");
            var hs = HappySevenDayManager.Instance;
            Assert.Equal(1, (int)hs.OpenDay);
            hero.Diamond = 100;
            // 100 diamonds pays for one gold buy, which completes task 0 once RefreshData runs;
            // receiving it twice pays 5000 gold once.
            PurchaseGoldManager.Instance.BuyOnce();
            hs.RefreshData();
            var task = hs.AllHappySevenActivityInfo[0];
            Assert.True(task.IsCompleted);
            float gold = hero.Gold;
            hs.ReceiveTask(task);
            hs.ReceiveTask(task);
            Assert.Equal(gold + 5000, (float)hero.Gold);
            // The wait lets later games that restore from the server see the received task.
            game.Until(() => Uploaded(game, "happySeven", "HappySevenData").Contains("{\"Id\":1,\"IsReceived\":true}"));
        }

        /// <summary>Buys a product: the billing stand-in answers unpaid, then the test hands the paid answer.</summary>
        static void Buy(Game game, string productId)
        {
            var events = Listen();
            SDKPayMentManager.Instance.StartPurchase(PurchaseManager.Instance.ProductDic[productId]);
            // A couple of frames let the started payment settle before the paid answer is handed
            // in.
            game.Frames(2);
            SDKPayMentManager.Instance.GetMsgFromSDK("{\"ProductID\":\"" + productId + "\"}");
            game.Until(() => events.Contains("purchaseDiamond"));
        }

        /// <summary>The server pushes its event list ("button:version", in time around now).</summary>
        static void Events(Game game, params string[] buttons)
        {
            var now = ServerManager.Instance.CurrentServerTime;
            // Each "button:version" text gives ButtonName and ActivityVersion, and the whole text
            // becomes the name: "btn_priGift:2" gives btn_priGift at version 2. The event is open
            // from a day before to seven days after the server's now.
            var list = new JsonArray(buttons.Select(b => (JsonNode)new JsonObject
            {
                ["ButtonName"] = b.Split(':')[0], ["ActivityName"] = b, ["DiscountValue"] = 1,
                ["BeginDate"] = now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss"), ["EndDate"] = now.AddDays(7).ToString("yyyy-MM-dd HH:mm:ss"),
                ["ActivityVersion"] = int.Parse(b.Split(':')[1]),
            }).ToArray());
            game.Server.Push("needRefreshCommonData", new JsonObject { ["activityKey"] = new JsonObject { ["activityKey"] = list.ToJsonString(), ["activityReward"] = new JsonArray() } });
            // Waits until every listed button is present at its version; two more frames let the
            // refresh take effect.
            game.Until(() => buttons.All(b => EDActivityManager.Instance.ActivityKeyList.Contains(b.Split(':')[0])
                && EDActivityManager.Instance.AllActivityDic[b.Split(':')[0]].ActivityVersion == int.Parse(b.Split(':')[1])));
            game.Frames(2);
        }

        /// <summary>The link drops; while it is down the action runs; then the game opens it again.</summary>
        static void Reconnect(Game game, Action whileDown)
        {
            ServerManager.Instance.Close();
            game.Until(() => !ServerManager.Instance.EDWebSocket.IsOpen);
            if (whileDown != null) whileDown();
            // OutReconnect is not awaited here; callers wait for the result they need.
            ServerManager.Instance.OutReconnect();
        }

        static int PurchaseMails(GameStore store, HeroInfo hero)
        {
            // Counts the hero's server mails whose Tag reads "Purchase".
            return store.Hero(hero.HeroUUID).Mails.Count(m => J.S(m, "Tag") == "Purchase");
        }

        static void At(Game game, DateTime time)
        {
            // The clock returns the same instant on every read, so server time stays still until
            // it is set again.
            lock (game.Server.Store) game.Server.Store.Clock = () => new DateTimeOffset(time);
        }

        /// <summary>True when the action leaves the window open (it is closed first).</summary>
        static bool Refused(Action act, string window = "ShortPopUpWindow")
        {
            // Closing first means an open window afterwards was opened by the action.
            MMUIManager.Instance.CloseWindow(window);
            act();
            return MMUIManager.Instance.IsWindowOpen(window);
        }

        static List<string> Listen()
        {
            var keys = new List<string>();
            // Records the key of every message on the "Data" channel. The list grows for the rest
            // of the game, so callers check it with Contains.
            MessageManager.Instance.AddListener((key, hash) => keys.Add(key), "Data");
            return keys;
        }

        static T OnServer<T>(Game game, Func<GameStore, T> read)
        {
            // The server store is only read under its lock.
            lock (game.Server.Store) return read(game.Server.Store);
        }

        /// <summary>A field of the current hero's last upload of an event, as text ("" when none).</summary>
        static string Uploaded(Game game, string eventName, string field)
        {
            var up = game.Server.GetUpload(User.Me.CurHero.HeroUUID, eventName);
            // For a string value ToString gives the bare text, and for a number its digits, which
            // is how the diamond upload is compared with hero.Diamond.ToString().
            return up == null || up[field] == null ? "" : up[field].ToString();
        }
    }
}
