/*
 * Exercises account and server-link behaviour end to end against the Game harness and its fake
 * server. Each test starts a client, drives it through UI clicks, manager calls or server pushes,
 * then waits with Until or Frames. It then asserts on the server's store and uploads, the events
 * the server received, the SDK calls and which windows are open. Keep and Shown share state
 * through the Lua environment: Keep installs a window script that stores the Hashtable the window
 * opens with in a global, and Shown reads that global back. Received hooks the server log to count
 * incoming events by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using FensaVel.UI;
using IxdeZo.Data;
using IxdeZo.Lua;
using UnityEngine;
using Xunit;

namespace IxdeZo.Tests
{
    /// <summary>Account and link jobs: login, hero creation and selection, rename, queue, heartbeat, batching, reconnect, pushes.</summary>
    public class AccountTests
    {
        // The events the server received, by name.
        private static Func<string, int> Received(Game game)
        {
            // This replaces the server's log callback, so only events logged after this call are
            // counted.
            var log = new List<string>();
            game.Server.Log = line => { lock (log) log.Add(line); };
            // A line must equal "<- " plus the name exactly; for example, received("refresh")
            // counts only lines reading "<- refresh". Both the writer and the counter lock the
            // list, so a count never runs against an Add that is half done.
            return name => { lock (log) return log.Count(l => l == "<- " + name); };
        }

        // Plays the Lua window's script: it keeps what the window was last opened with in <window>Hash.
        private static void Keep(string window)
        {
            // Defines the window's Lua table as a global whose OnOpen stores its argument in
            // <window>Hash. Each later open overwrites that global, so Shown sees only the latest
            // one.
            LuaBehavManager.Instance.SharedLuaEnv.DoString(window + " = { OnOpen = function(hash) " + window + "Hash = hash end }");
        }

        /// <summary>
        /// Asserts that the window is open before reading, so a hash left from an earlier open
        /// fails with the window's name. Returns the Hashtable the window last opened with.
        /// </summary>
        private static Hashtable Shown(string window)
        {
            Assert.True(MMUIManager.Instance.IsWindowOpen(window), window + " is not open");
            return LuaBehavManager.Instance.SharedLuaEnv.Global.Get<Hashtable>(window + "Hash");
        }

        private static void Click(string window, string child)
        {
            // Looks the window up as a direct child of UIRoot, then finds the named descendant at
            // any depth, and fires its click handler directly without input events.
            var root = GameObject.Find("UIRoot").transform.Find(window).gameObject;
            UIEventListener.Get(MMUIHelper.FindDeepChild(root, child).gameObject).OnClick();
        }

        [Fact]
        public void LoginRegistersANewUserAndLogsAKnownOneInWithItsHeroes()
        {
            // The first session registers a new user, which shows up as the Register SDK call with
            // its id. The restart under the same name must reuse that id and log in instead.
            var first = new Game().Start("ann");
            Assert.Contains("SDKBridge.MiStatistics_Register(" + User.Me.UserId + ")", SDKRecorder.Calls);
            string userId = User.Me.UserId;
            var hero = first.CreateHero(HeroType.Mage, "Anna");

            using (var game = first.Restart("ann"))
            {
                Assert.Equal(userId, User.Me.UserId);
                Assert.Contains("SDKBridge.MiStatistics_Login(" + userId + ", 1)", SDKRecorder.Calls);
                // The relogin's hero list carries the hero made in the first session, with its
                // type as a string, and the first banner of the selection window shows its name.
                var listed = Assert.Single(User.Me.HeroBaseList);
                Assert.Equal(hero.HeroUUID, listed.HeroUUID);
                Assert.Equal("Mage", listed.HeroType);
                var banner = GameObject.Find("UIRoot").transform.Find("SelectHeroWindow/banners/banner1");
                Assert.Equal("Anna", banner.Find("info/label_name").GetComponent<UILabel>().text);
            }
        }

        [Fact]
        public void CreateHeroMakesItCurrentSavesItAndOpensTheMenu()
        {
            using (var game = new Game().Start())
            {
                // Counts TimeRelateEvent raises; creating the hero and entering the game must
                // raise it exactly once.
                int loginEvents = 0;
                AccountManager.Instance.TimeRelateEvent += d => loginEvents++;
                var hero = game.CreateHero(HeroType.Archer, "Robin");

                Assert.Equal(HeroType.Archer, hero.HeroType);
                Assert.Equal("Robin", hero.UserHeroName);
                Assert.Equal("Robin", game.Server.Store.Heroes[hero.HeroUUID].UserHeroName);
                game.Frames(1); // the cache's first save once the main scene is up
                Assert.True(ServerDataManager.Instance.ValidateLocalData(hero.HeroUUID));
                // Waiting for the dungeon data upload proves the new hero reached the server
                // before the event count and the closed hero windows are checked.
                game.Until(() => game.Server.GetUpload(hero.HeroUUID, "heroDungeonData") != null);
                Assert.Equal(1, loginEvents);
                Assert.False(MMUIManager.Instance.IsWindowOpen("CreateHeroWindow"));
                Assert.False(MMUIManager.Instance.IsWindowOpen("SelectHeroWindow"));
            }
        }

        [Fact]
        public void CreateHeroShowsTheServersErrorForAnEmptyOrTakenName()
        {
            using (var game = new Game().Start())
            {
                lock (game.Server.Store)
                    game.Server.Store.NewHero(game.Server.Store.NewUser("other"), "Mage", "Taken");
                Keep("ShortPopUpWindow");
                foreach (var name in new[] { "", "Taken" })
                {
                    AccountManager.Instance.CreateHero(HeroType.Warrior, name);
                    // Once IsWaiting clears, the server's reply has been handled. Each pass
                    // expects its own message: the empty name first, then the taken name.
                    game.Until(() => !ServerManager.Instance.IsWaiting);
                    Assert.Equal(new[] { name == "" ? "名字不能为空" : "该名字已被使用" }, (List<string>)Shown("ShortPopUpWindow")["MessageList"]);
                }
                // Neither refusal may leave a current hero behind or start the game.
                Assert.Null(User.Me.CurHero);
                Assert.False(GameManager.IsGameStart);
            }
        }

        [Fact]
        public void StartButtonSelectsTheHeroAndEntersFromLocalDataElseFromTheServersCopy()
        {
            var first = new Game().Start("sel");
            var hero = first.CreateHero(HeroType.Knight, "Lance");
            // 1234 is the value that both the local save and the server upload carry before the
            // second change.
            hero.Diamond = 1234;
            LocalDataManager.Instance.SaveAllData();
            first.Frames(1, 10f); // the upload batch and the local cache go out
            first.Until(() => (int?)first.Server.GetUpload(hero.HeroUUID, "heroCommonData")?["Diamond"] == 1234);
            hero.Diamond = 1500; // saved here only: the client quits before its upload batch goes out
            LocalDataManager.Instance.SaveAllData();
            LocalCacheDataManager.Instance.SaveImmediately();

            // Restarting with the same data folder keeps the local save, so start must load 1500
            // rather than the server's 1234. Entry also asks for the queue status once and
            // confirms the refresh once.
            var local = first.Restart("sel");
            var received = Received(local);
            Click("SelectHeroWindow", "startButton");
            local.Until(() => MMUIManager.Instance.IsWindowOpen("FightWindow") && received("confirmRefresh") == 1);
            Assert.True(MMUIManager.Instance.IsWindowOpen("MenuFixWindow"));
            Assert.Equal(1, received("getWaitingStatus"));
            Assert.Equal(hero.HeroUUID, User.Me.CurHero.HeroUUID);
            Assert.Equal(1500, (int)User.Me.CurHero.Diamond);
            // Entering must also move the offline bonus's last quit time off its default.
            Assert.NotEqual(DateTime.MinValue, OfflineBonusManager.Instance.LastQuitTime);

            // A new data folder has no local save, so the hero comes from the server's copy with
            // 1234. One frame later the cache has written a local copy that validates.
            using (var fresh = local.Restart("sel", Game.NewDataFolder()))
            {
                Click("SelectHeroWindow", "startButton");
                fresh.Until(() => MMUIManager.Instance.IsWindowOpen("FightWindow"));
                Assert.Equal(1234, (int)User.Me.CurHero.Diamond);
                fresh.Frames(1);
                Assert.True(ServerDataManager.Instance.ValidateLocalData(hero.HeroUUID));
            }
        }

        [Fact]
        public void ChangeNameChargesTheRenamePriceOrShowsTheRefusal()
        {
            using (var game = new Game().Start())
            {
                Keep("ShortPopUpWindow");
                var hero = game.CreateHero(HeroType.Warrior, "Old");
                hero.Diamond = 500;
                int changed = 0;
                // Counts ChangeName messages on the Data channel; a successful rename must send
                // exactly one.
                MessageManager.Instance.AddListener((key, hash) => { if (key == "ChangeName") changed++; }, "Data");
                AccountManager.Instance.AskForChangeName("New");
                game.Until(() => hero.UserHeroName == "New");
                // The charge is read from CommonData; if ChangeNamePrice were 100, for example,
                // the hero would end at 400.
                Assert.Equal(500 - (int)CommonData.Instance.ChangeNamePrice, (int)hero.Diamond);
                Assert.Equal(1, changed);

                // This hero now holds "New", so asking for it again is refused as taken. The toast
                // shows the refusal and no second charge is made.
                AccountManager.Instance.AskForChangeName("New");
                game.Until(() => !ServerManager.Instance.IsWaiting);
                Assert.Equal(new[] { "该名字已被使用" }, (List<string>)Shown("ShortPopUpWindow")["MessageList"]);
                Assert.Equal(500 - (int)CommonData.Instance.ChangeNamePrice, (int)hero.Diamond);
            }
        }

        [Fact]
        public void QueueOpensTheWaitingPopupAndTheFlowGoesOnWhenItEnds()
        {
            var first = new Game().Start("queue");
            first.CreateHero(HeroType.Mage, "Patient");
            using (var game = first.Restart("queue"))
            {
                // With three players ahead, pressing start must open the waiting popup showing 3,
                // and twenty frames later the game must still not have started.
                game.Server.SetQueue(3);
                Click("SelectHeroWindow", "startButton");
                game.Until(() => MMUIManager.Instance.IsWindowOpen("WaitingPopup"));
                Assert.Equal(3, IxdeZo.UI.WaitingPopupUI.CurWaitingData.WaitingNum);
                Assert.Equal("前方排队人数：3", MMUIHelper.FindDeepChild<UILabel>(GameObject.Find("WaitingPopup"), "label_num").text);
                game.Frames(20);
                Assert.False(GameManager.IsGameStart);

                // Clearing the queue lets the pending entry go on by itself to the fight window,
                // and the popup closes.
                game.Server.SetQueue(0);
                game.Until(() => MMUIManager.Instance.IsWindowOpen("FightWindow"));
                Assert.False(MMUIManager.Instance.IsWindowOpen("WaitingPopup"));
            }
        }

        [Fact]
        public void LinkAnswersHeartBeatBatchesUploadsAndShowsTheBusyIndicatorWhileWaiting()
        {
            using (var game = new Game().Start())
            {
                var received = Received(game);
                // A server ping must be answered; Pongs counts the replies the store received.
                game.Server.Push("heartBeat", new JsonObject { ["type"] = "ping" });
                game.Until(() => game.Server.Store.Pongs >= 1);

                // Passing true shows the busy indicator at once. It hides when the
                // getWaitingStatus reply arrives, and the server sees that request exactly once.
                AccountManager.Instance.CheckWaitingStatus(true);
                Assert.True(ServerManager.Instance.WaitingObj.activeSelf);
                game.Until(() => !ServerManager.Instance.WaitingObj.activeSelf);
                Assert.Equal(1, received("getWaitingStatus"));

                var hero = game.CreateHero();
                foreach (int n in new[] { 1, 2 })
                {
                    var data = new LitJson.JsonData();
                    data["HeroUUID"] = hero.HeroUUID;
                    data["n"] = n;
                    ServerManager.Instance.Send("cheatSuspection", data);
                }
                // Three ordinary frames do not flush the upload batch, so neither send has arrived
                // yet.
                game.Frames(3);
                Assert.Equal(0, received("cheatSuspection"));
                game.Frames(1, 5f);
                game.Until(() => game.Server.GetUpload(hero.HeroUUID, "cheatSuspection") != null);
                // After the timed frame, exactly one cheatSuspection event arrived, and its stored
                // upload has n = 2, the value of the second send.
                Assert.Equal(2, (int)game.Server.GetUpload(hero.HeroUUID, "cheatSuspection")["n"]);
                Assert.Equal(1, received("cheatSuspection"));
            }
        }

        [Fact]
        public void DroppedOrSilentLinkReopensRebindsAndRefreshesOnce()
        {
            using (var game = new Game().Start())
            {
                game.CreateHero();
                var received = Received(game);
                int loginEvents = 0;
                AccountManager.Instance.TimeRelateEvent += d => loginEvents++;
                // Each round must end with one more login event and an idle link. Round 1 recovers
                // through the heartbeat check after a drop. Round 2 recovers through the same
                // check while the link stays open but silent. Round 3 recovers through
                // OutReconnect after a drop.
                for (int round = 1; round <= 3; round++)
                {
                    game.Server.Push("heartBeat", new JsonObject { ["type"] = "ping" });
                    // Waiting for a heartbeat first makes each round start from a live, answered
                    // link.
                    game.Until(() => ServerManager.Instance.GetHeartBeat);
                    if (round != 2) // 1 and 3: the link drops first; 2: it only goes silent
                    {
                        ServerManager.Instance.Close();
                        game.Until(() => !ServerManager.Instance.EDWebSocket.IsOpen);
                    }
                    if (round == 3)
                        ServerManager.Instance.OutReconnect(); // a new Connect, from outside
                    else
                        game.Frames(1, 61f); // past the heartbeat check
                    game.Until(() => loginEvents == round && !ServerManager.Instance.IsWaiting);
                    // After every recovery, the server time must be within five seconds of local
                    // time.
                    Assert.InRange((ServerManager.Instance.CurrentServerTime - DateTime.Now).TotalSeconds, -5, 5);
                }
                // Ten more frames give any late retry a chance to show. Three rounds must give
                // exactly three reConnect and three refresh events, with no reconnect still
                // running.
                game.Frames(10);
                Assert.Equal(3, received("reConnect"));
                Assert.Equal(3, received("refresh"));
                Assert.False(ServerManager.Instance.IsReconnecting);
            }
        }

        [Fact]
        public void PushesAndLoginRefusalsWarnAndQuitOrOpenTheDownloadOnConfirm()
        {
            using (var game = new Game().Start())
            {
                Keep("WarnMessagePopup");
                // Each case is the event pushed, its payload and the text the warning popup must
                // show. Login refusals pick their text by errorCode. For 999 the server's
                // errorInfo is shown as given, and errorCode 0 with a url is the outdated version
                // case.
                var cases = new[]
                {
                    ("suspend", new JsonObject(), "该账号已封停，如有疑问请联系客服！"),
                    ("loginElsewhere", new JsonObject(), "账号在其他设备登录！"),
                    ("login", new JsonObject { ["isSuccess"] = false, ["errorCode"] = -1 }, "该账号已封停，如有疑问请联系客服！"),
                    ("login", new JsonObject { ["isSuccess"] = false, ["errorCode"] = 1 }, "服务器维护中，稍候再来试试吧！"),
                    ("login", new JsonObject { ["isSuccess"] = false, ["errorCode"] = 999, ["errorInfo"] = "停服更新" }, "停服更新"),
                    ("login", new JsonObject { ["isSuccess"] = false, ["errorCode"] = 0, ["url"] = "http://127.0.0.1/apk" }, "版本已过期，请下载最新版本进行游戏"),
                };
                foreach (var (eventName, data, content) in cases)
                {
                    // Resets the private static isQuitting flag by reflection before each case, so
                    // an earlier confirm does not carry over.
                    typeof(Application).GetField("isQuitting", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
                    game.Server.Push(eventName, data);
                    game.Until(() => MMUIManager.Instance.IsWindowOpen("WarnMessagePopup") && (string)Shown("WarnMessagePopup")["content"] == content);
                    ((Action)Shown("WarnMessagePopup")["action_confirm"])();
                    // Confirming quits the application in every case except the outdated version
                    // one, whose url is checked as the last opened URL after the loop.
                    Assert.Equal(content.StartsWith("版本"), Application.isPlaying);
                    MMUIManager.Instance.CloseWindow("WarnMessagePopup");
                }
                Assert.Equal("http://127.0.0.1/apk", Application.LastOpenedURL);
            }
        }
    }
}
