/*
 * Exercises chat rooms, guild chat, red packets, the blacklist, and the settings and hero
 * selection windows through the Game harness and its fake server store. Tests seed store state
 * such as room caches, capacities and guild lines, call ChatRoomDataManager or click UI children,
 * and wait with Until. They then assert on manager lists, labels, sprites and uploads. Capture
 * installs a Lua window script that stores the Hashtable the window opens with in a global and
 * returns a getter that reads it back. Line builds the JSON shape of one chat line. Push sends a
 * server event addressed to the current hero, so it needs a hero to exist.
 */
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
    public class ChatTests
    {
        /// <summary>
        /// Shorthand for the chat singleton that every test drives.
        /// </summary>
        static ChatRoomDataManager Chat { get { return ChatRoomDataManager.Instance; } }

        /// <summary>Makes the Lua-scripted window record the Hashtable it opens with; the getter returns the last one.</summary>
        static System.Func<Hashtable> Capture(string window)
        {
            // The getter reads the global back through DoString. Until the window opens the global
            // is nil, so the cast gives null, which the tests use as the sign that the window has
            // opened.
            var env = LuaBehavManager.Instance.SharedLuaEnv;
            env.DoString(window + " = { OnOpen = function(hash, info) " + window + "_hash = hash end }");
            return () => env.DoString("return " + window + "_hash")[0] as Hashtable;
        }

        /// <summary>
        /// Returns the first entry of the toast's MessageList, so the getter must already be
        /// non-null.
        /// </summary>
        static string Toast(System.Func<Hashtable> toasts) { return ((List<string>)toasts()["MessageList"])[0]; }

        /// <summary>
        /// Builds one chat line as the server sends it. The sender name is "n" plus the uuid, the
        /// send time is fixed, and guild and record set isGuildMessage and isRecord.
        /// </summary>
        static JsonObject Line(string uuid, string content, bool guild = false, bool record = false)
        {
            return new JsonObject
            {
                ["senderName"] = "n" + uuid, ["senderVipLevel"] = 0, ["content"] = content, ["heroUUID"] = uuid, ["isRecord"] = record,
                ["sendTime"] = "1700000000", ["isGuildMessage"] = guild, ["senderHeroType"] = "Mage", ["chatLineType"] = "normal",
            };
        }

        static void Push(Game game, string eventName, JsonObject data)
        {
            // Addresses the push to the current hero's UUID, so it works only after a hero has
            // been created.
            game.Server.Push(eventName, data, User.Me.CurHero.HeroUUID);
        }

        /// <summary>
        /// Finds the window as a root object by name, then its named descendant at any depth.
        /// </summary>
        static GameObject Child(string window, string name) { return MMUIHelper.FindDeepChild(GameObject.Find(window), name).gameObject; }

        static void Click(GameObject go) { UIEventListener.Get(go).OnClick(); }

        static string Text(string window, string name) { return Child(window, name).GetComponent<UILabel>().text; }

        [Fact]
        public void RoomsFromLoginListEnterFullOrFailingRoomGuildAndCaches()
        {
            using (var game = new Game())
            {
                game.Start("rooms");
                // Seeding the cache before the hero exists means that joining the first room after
                // creation delivers "first" as its only line. Store room index i has room id i +
                // 1, as the pairing of Rooms[1] with EnterARoom(2) shows.
                game.Server.Store.Rooms[0].Cache.Add(Line("u-a", "first"));
                game.CreateHero();
                game.Until(() => Chat.CurrentChatLineDataList.Count == 1);
                Assert.Equal("聊天室1", Chat.CurrentRoomData.RoomName);
                Assert.False(Chat.isInGuildRoom);
                Assert.Equal("first", Chat.CurrentChatLineDataList[0].Content);

                // With capacity 1 the first room is full. Refetching the list leaves the room at
                // once, and the new list of three rooms marks the full room high and the next one
                // low.
                game.Server.Store.Rooms[0].Capacity = 1; // full with this hero
                Chat.GetRoomListDataFromServer();
                Assert.False(Chat.isInChatRoom);
                game.Until(() => Chat.CurrentChatRoomDataList.Count == 3);
                Assert.Equal(new[] { ChatRoomStatus.high, ChatRoomStatus.low }, Chat.CurrentChatRoomDataList.Take(2).Select(r => r.RoomStatus));

                game.Server.Store.Rooms[1].Cache.Add(Line("u-b", "old"));
                // waitingRoomData is set to the target room's list entry before entering, matching
                // the id passed.
                Chat.waitingRoomData = Chat.CurrentChatRoomDataList[1];
                Chat.EnterARoom(2);
                game.Until(() => Chat.CurrentRoomData.RoomId == 2 && Chat.isInChatRoom);
                Assert.Equal("old", Chat.CurrentChatLineDataList.Single().Content);

                var toasts = Capture("ShortPopUpWindow");
                // Capacity 0 turns entry to room 3 into the full-room toast. Room 9 is not in the
                // store and brings the network error toast, and the current room stays 2.
                game.Server.Store.Rooms[2].Capacity = 0;
                Chat.EnterARoom(3);
                game.Until(() => toasts() != null);
                Assert.Equal("该房间当前人数较满，请选择其他聊天室进入喔~", Toast(toasts));
                Chat.EnterARoom(9);
                game.Until(() => Toast(toasts).StartsWith("网络遇上了"));
                Assert.Equal(2, Chat.CurrentRoomData.RoomId);

                game.Server.Store.GuildChat.Add(Line("u-g", "guild", true));
                // Entering the guild room loads the store's guild lines and empties the normal
                // room's lines. Sending exitGuildRoom directly leaves the guild room again.
                Chat.EnterGuildRoom();
                game.Until(() => Chat.isInGuildRoom && Chat.CurrentGuildChatLineDataList.Count == 1);
                Assert.Empty(Chat.CurrentChatLineDataList);
                ServerManager.Instance.Send("exitGuildRoom", new LitJson.JsonData { ["HeroUUID"] = User.Me.CurHero.HeroUUID });
                game.Until(() => !Chat.isInGuildRoom);

                game.Server.Store.Rooms[0].Cache.Add(Line("u-c", "cached"));
                // Room 1's store cache now holds "first" and "cached", so fetching its cache
                // yields those 2 lines, each flagged as cached.
                Chat.GetNormalRoomChatCache(1);
                game.Until(() => Chat.CurrentChatLineDataList.Count == 2);
                Assert.True(Chat.CurrentChatLineDataList.All(l => l.iscached));
            }
        }

        [Fact]
        public void ChatLinesAreRoutedCappedFilteredAndCached()
        {
            using (var game = new Game())
            {
                game.Start("chat");
                game.CreateHero(HeroType.Warrior, "talker");
                game.Until(() => Chat.CurrentRoomData != null);
                // A sent line comes back through the server with the sender's hero UUID filled in.
                Chat.SendAChatMessage(new ChatLineData("talker", 0, "hello[微笑]", "", System.DateTime.Now, false, HeroType.Warrior));
                game.Until(() => Chat.CurrentChatLineDataList.Count == 1);
                Assert.Equal(User.Me.CurHero.HeroUUID, Chat.CurrentChatLineDataList[0].HeroUUID);
                // CountEmotion counts bracketed tags, repeats included: "[微笑][大哭]x[微笑]" gives 3.
                // GetEmotion finds named assets, the label prefab among them, and returns null for
                // an unknown name.
                Assert.Equal(1, Chat.CountEmotion(Chat.CurrentChatLineDataList[0].Content));
                Assert.Equal(3, Chat.CountEmotion("[微笑][大哭]x[微笑]"));
                Assert.NotNull(Chat.GetEmotion("Emo_Cry"));
                Assert.NotNull(Chat.GetEmotion("labelPrefeb"));
                Assert.Null(Chat.GetEmotion("none"));

                // The blacklisted sender's line is dropped before it reaches the list or the
                // cache.
                Chat.AddToBlackList("u-bad", "bad", HeroType.Mage);
                Push(game, "roomChat", new JsonObject { ["isSuccess"] = true, ["chatLineData"] = Line("u-bad", "spam") });
                for (int i = 0; i < 41; i++)
                    Push(game, "roomChat", new JsonObject { ["isSuccess"] = true, ["chatLineData"] = Line("u-x", "r" + i, false, i == 39 || i == 40) });
                game.Until(() => Chat.CurrentChatLineDataList.Last().Content == "r40");
                // 42 lines were accepted, hello and then r0 to r40. The list keeps the newest 40,
                // so hello and r0 drop and r1 comes first.
                Assert.Equal(40, Chat.CurrentChatLineDataList.Count);
                Assert.Equal("r1", Chat.CurrentChatLineDataList[0].Content);
                Assert.DoesNotContain(Chat.CurrentChatLineDataList, l => l.Content == "spam");
                // hello, r0..r38 and only the newest record line
                Assert.Equal(41, Chat.CachedChatMsgList.Count);
                // r39 and r40 were both record lines, yet only r40 is flagged as cached, which
                // gives 1 + 39 + 1 = 41 entries.
                Assert.Equal(new[] { "r40" }, Chat.CachedChatMsgList.Where(l => l.iscached).Select(l => l.Content));

                // A guild line that arrives outside the guild room still lands in the guild list
                // but stays out of the room cache.
                Push(game, "roomChat", new JsonObject { ["isSuccess"] = true, ["chatLineData"] = Line("u-x", "outside", true) });
                game.Until(() => Chat.CurrentGuildChatLineDataList.Count == 1);
                Assert.DoesNotContain(Chat.CachedChatMsgList, l => l.Content == "outside");

                Chat.EnterGuildRoom();
                game.Until(() => Chat.isInGuildRoom);
                // A line sent from inside the guild room is stored in the server's guild chat and
                // comes back into the guild list.
                Chat.SendAChatMessage(new ChatLineData("talker", 0, "to guild", "", System.DateTime.Now, true, HeroType.Warrior));
                game.Until(() => Chat.CurrentGuildChatLineDataList.Last().Content == "to guild");
                Assert.Contains("to guild", game.Server.Store.GuildChat.Select(l => (string)l["content"]));
                // At least 31 guild lines have arrived by g29, yet the list holds 30, so the guild
                // list is capped at 30 with the newest line last.
                for (int i = 0; i < 30; i++)
                    Push(game, "roomChat", new JsonObject { ["isSuccess"] = true, ["chatLineData"] = Line("u-x", "g" + i, true) });
                game.Until(() => Chat.CurrentGuildChatLineDataList.Last().Content == "g29");
                Assert.Equal(30, Chat.CurrentGuildChatLineDataList.Count);
            }
        }

        [Fact]
        public void EnteringTheGuildRoomAgainKeepsTheNewestRecordedGuildLine()
        {
            using (var game = new Game())
            {
                game.Start("guild");
                game.CreateHero();
                game.Until(() => Chat.CurrentRoomData != null);
                // a and b come from the store on entry, and c is pushed afterwards as a plain
                // line, so three lines show before leaving.
                game.Server.Store.GuildChat.Add(Line("u-1", "a", true));
                game.Server.Store.GuildChat.Add(Line("u-2", "b", true));
                Chat.EnterGuildRoom();
                game.Until(() => Chat.CurrentGuildChatLineDataList.Count == 2);
                Push(game, "roomChat", new JsonObject { ["isSuccess"] = true, ["chatLineData"] = Line("u-3", "c", true) });   // a plain line
                game.Until(() => Chat.CurrentGuildChatLineDataList.Count == 3);
                ServerManager.Instance.Send("exitGuildRoom", new LitJson.JsonData { ["HeroUUID"] = User.Me.CurHero.HeroUUID });
                game.Until(() => !Chat.isInGuildRoom);

                var seen = new List<string>();
                // Snapshots the cache contents when the rejoin raises JoinGuildRoom; of a, b and
                // c, only b must remain.
                MessageManager.Instance.AddListener((key, hash) =>
                {
                    if (key == "JoinGuildRoom") seen.AddRange(Chat.CachedChatMsgList.Select(l => l.Content));
                }, "Data");
                Push(game, "enterGuildRoom", new JsonObject { ["isSuccess"] = true });
                game.Until(() => Chat.isInGuildRoom);
                Assert.Equal(new[] { "b" }, seen);
            }
        }
        [Fact]
        public void RedPackSentOpenedClaimedAndListed()
        {
            using (var game = new Game())
            {
                game.Start("packs");
                var hero = game.CreateHero(HeroType.Warrior, "rich");
                game.Until(() => Chat.CurrentRoomData != null);
                hero.Diamond = 100;
                // Sends a normal pack of 10 diamonds for 2 attenders. The hero's diamonds go from
                // 100 to 90, and the pack line carries the totals 10 and 2.
                Chat.SendRedPack("luck", 2, 10, RedPackTypeEnum.normal);
                game.Until(() => Chat.CurrentChatLineDataList.Any(l => l.chatLineType == ChatLineTypeEnum.redpack));
                Assert.Equal(90, (int)hero.Diamond);
                var line = Chat.CurrentChatLineDataList.Last();
                Assert.Equal(new[] { 10, 2 }, new[] { line.RedPackTotal, line.AttenderTotal });

                // Opening the pack shows 5 of the 10 out, one of two attenders in and a single log
                // row, rich:5. isDiamondGet stays false because nothing has been claimed yet.
                Chat.OpenRedPack(line.RedPackID);
                game.Until(() => MMUIManager.Instance.IsWindowOpen("RedPackOpenPopup"));
                var pack = Chat.waitingPack;
                Assert.Equal(new object[] { "rich", "luck", 5, 10, 1, 5, 2, false }, new object[] { pack.SenderName, pack.Content, pack.MyDiamondCount,
                    pack.RedPackTotal, pack.curAttenderCount, pack.curDiamondOut, pack.AttenderTotal, pack.isDiamondGet });
                Assert.Equal("rich:5", pack.LogList.Select(l => l.Name + ":" + l.DiamondNum).Single());

                var toasts = Capture("ShortPopUpWindow");
                // Claiming 5 brings the diamonds from 90 to 95 and shows the stored message as a
                // toast.
                Chat.GetRedPackDiamond(line.RedPackID, 5);
                game.Until(() => toasts() != null);
                Assert.Equal("钻石已经存入您的行囊!", Toast(toasts));
                Assert.Equal(95, (int)hero.Diamond);

                // The remain check lists the single pack that this hero sent.
                Chat.CheckRedPackRemain();
                game.Until(() => MMUIManager.Instance.IsWindowOpen("RedPackCheckPopup"));
                Assert.Equal(line.RedPackID, Chat.RedPackResultList.Single().RedPackID);
            }
        }

        [Fact]
        public void BlackListPopupRowsUnblockSaveUploadAndRestore()
        {
            using (var game = new Game())
            {
                game.Start("block");
                string me = game.CreateHero().HeroUUID;
                // Reads the blackList string of the hero's last saveBlackListData upload; it is
                // null until the first upload.
                System.Func<string> uploaded = () => (string)game.Server.GetUpload(me, "saveBlackListData")?["blackList"];
                Chat.AddToBlackList("u-1", "Ann", HeroType.Mage);
                Chat.AddToBlackList("u-2", "Ben", HeroType.Knight);
                // Each AddToBlackList uploads the list, so seeing Ben means the upload after the
                // second add has arrived.
                game.Until(() => uploaded() != null && uploaded().Contains("Ben"));

                MMUIManager.Instance.OpenWindow("SettingPopup");
                Click(Child("SettingPopup", "btn_blackList"));
                Assert.True(MMUIManager.Instance.IsWindowOpen("BlackListPopup"));
                var rows = Child("BlackListPopup", "itemParent").transform;
                Assert.Equal(2, rows.childCount);
                // Rows follow insertion order, the counter shows the count over 100, each hero
                // type gets its own head sprite, and the second row sits at y -130.
                Assert.Equal("2/100", Text("BlackListPopup", "countLabel"));
                Assert.Equal("Ann", MMUIHelper.FindDeepChild<UILabel>(rows.GetChild(0).gameObject, "nameLabel").text);
                Assert.Equal("ding_2_4", MMUIHelper.FindDeepChild<UISprite>(rows.GetChild(0).gameObject, "headIcon").spriteName);
                Assert.Equal(-130f, rows.GetChild(1).localPosition.y);

                // Deleting a row updates the list, the rows, the counter, the local save under
                // _BlackListData and, later, the upload.
                Click(MMUIHelper.FindDeepChild(rows.GetChild(0).gameObject, "deleteButton").gameObject);
                Assert.Equal("Ben", Chat.MyBlackList.Single().HeroName);
                Assert.Equal(1, rows.childCount);
                Assert.Equal("1/100", Text("BlackListPopup", "countLabel"));
                Assert.Equal("Ben", LocalSaveDataManager.Instance.LoadHeroData<BlackListSaveData>("_BlackListData").BlackList.Single().HeroName);
                game.Until(() => !uploaded().Contains("Ann"));

                // a new device: the list comes back from the server's blackListData
                game.Frames(1, 10f);
                game.Until(() => game.Server.GetUpload(me, "heroCommonData") != null);
                var device = game.Restart("block", Game.NewDataFolder());
                device.SelectHero(0);
                Assert.Equal("Ben", Chat.MyBlackList.Single().HeroName);

                // emptied, the list reaches the server too
                Chat.DeleteFromBlackList("u-2");
                game.Until(() => !uploaded().Contains("Ben"));
                device.Restart("block", Game.NewDataFolder()).SelectHero(0);
                Assert.Empty(Chat.MyBlackList);
            }
        }

        [Fact]
        public void SettingsPopupPagesBadgeButtonsAndLogout()
        {
            using (var game = new Game())
            {
                game.Start("settings");
                var hero = game.CreateHero(HeroType.Knight, "set");
                MMUIManager.Instance.OpenWindow("SettingPopup");
                // A fresh open shows the main page with the hero's head sprite and ID and no
                // new-mail badge.
                Assert.True(Child("SettingPopup", "MainPage").activeSelf);
                Assert.False(Child("SettingPopup", "VolumePage").activeSelf);
                Assert.Equal("主菜单", Text("SettingPopup", "label_title"));
                Assert.Equal("ding_2_1", Child("SettingPopup", "icon_head").GetComponent<UISprite>().spriteName);
                Assert.Equal("ID:" + hero.HeroUUID, Text("SettingPopup", "label_id"));
                Assert.False(Child("SettingPopup", "haveNew").activeSelf);

                // The settings button swaps in the volume page and its title. Closing and
                // reopening the popup returns it to the main page.
                Click(Child("SettingPopup", "btn_setting"));
                Assert.True(Child("SettingPopup", "VolumePage").activeSelf);
                Assert.False(Child("SettingPopup", "MainPage").activeSelf);
                Assert.Equal("设置", Text("SettingPopup", "label_title"));
                Assert.True(Child("SettingPopup", "on").activeSelf);
                Click(Child("SettingPopup", "btn_close"));
                Assert.False(MMUIManager.Instance.IsWindowOpen("SettingPopup"));
                MMUIManager.Instance.OpenWindow("SettingPopup");
                Assert.True(Child("SettingPopup", "MainPage").activeSelf);
                Assert.Equal("主菜单", Text("SettingPopup", "label_title"));

                // A server mail sets hasNewMail, which the popup that is already open reflects in
                // its badge and label.
                game.Server.AddMail(hero.HeroUUID, "hi", "text");
                game.Until(() => NewLogicManager.Instance.hasNewMail);
                Assert.True(Child("SettingPopup", "haveNew").activeSelf);
                Assert.Equal("new", Text("SettingPopup", "label_isNew"));

                var announce = Capture("AnnouncementPopup");
                // The two arrays pair each button, by index, with the window that clicking it must
                // open.
                var names = new[] { "btn_mail", "btn_fightSetting", "btn_announce", "btn_blackList" };
                var windows = new[] { "MailBoxPopup", "FightSettingPopup", "AnnouncementPopup", "BlackListPopup" };
                for (int i = 0; i < names.Length; i++)
                {
                    Click(Child("SettingPopup", names[i]));
                    Assert.True(MMUIManager.Instance.IsWindowOpen(windows[i]), windows[i]);
                }
                // The announcement window must have been opened with isShow set to true.
                Assert.Equal(true, announce()["isShow"]);

                var ask = Capture("NormalMessagePopup");
                // Quit asks first. Declining closes the popup without logging out. Accepting logs
                // out, empties the SDK user name and returns to hero selection with the game
                // stopped.
                Click(Child("SettingPopup", "btn_quit"));
                Assert.Equal("确定要退出当前角色吗？", ask()["content"]);
                ((System.Action)ask()["action_no"])();
                Assert.False(MMUIManager.Instance.IsWindowOpen("SettingPopup"));
                Assert.DoesNotContain("SDKBridge.Logout()", SDKRecorder.Calls);
                MMUIManager.Instance.OpenWindow("SettingPopup");
                Click(Child("SettingPopup", "btn_quit"));
                ((System.Action)ask()["action_yes"])();
                Assert.False(MMUIManager.Instance.IsWindowOpen("SettingPopup"));
                Assert.Contains("SDKBridge.Logout()", SDKRecorder.Calls);
                Assert.Equal("", MMSDKBrige.SDKUserName);
                game.Until(() => !GameManager.IsGameStart && MMUIManager.Instance.IsWindowOpen("SelectHeroWindow"));
            }
        }
        [Fact]
        public void SelectHeroWindowBannersModelPowerRadarAndStart()
        {
            using (var game = new Game())
            {
                game.Start("select");
                string uuid = game.CreateHero(HeroType.Mage, "mage").HeroUUID;
                ServerDataManager.Instance.SaveHeroTotalAttri(); // the six stats the login's hero list carries
                game.Frames(1, 10f); // the upload batch goes out
                game.Until(() => game.Server.GetUpload(uuid, "heroTotalAttri") != null);
                // Overrides the stored Strength so the relogin's hero list carries 3, which puts
                // the radar value at level 1 near 0.53.
                lock (game.Server.Store) game.Server.Store.Up(uuid, "heroTotalAttri")["Strength"] = 3; // 3 / 5.635 at level 1
                var again = game.Restart("select");
                var data = User.Me.HeroBaseList.Single();
                var banner = Child("SelectHeroWindow", "banner1");
                // The first banner is bound to the listed hero and shows the selected sprite, and
                // the empty second banner uses the other sprite.
                Assert.Same(data, banner.GetComponent<global::UI.UIScripts.HeroBanner>().ThisHeroBaseData);
                Assert.Equal("xuanze_button_1_1", banner.GetComponent<UISprite>().spriteName);
                Assert.Equal("xuanze_button_1_2", Child("SelectHeroWindow", "banner2").GetComponent<UIButton>().normalSprite);
                // A Mage shows model Hero_4 turned to -180 on y, Hero_2 is hidden, and the drag
                // area rotates that model.
                var model = Child("SelectHeroWindow", "Hero_4");
                Assert.True(model.activeSelf);
                Assert.False(Child("SelectHeroWindow", "Hero_2").activeSelf);
                Assert.Equal(new Vector3(0, -180, 0), model.transform.localEulerAngles);
                Assert.Same(model, Child("SelectHeroWindow", "modelBg").GetComponent<Wellavia.DragModel>().DragedModel);
                Assert.Equal(data.UserHeroPower, Text("SelectHeroWindow", "label_power"));
                Assert.Equal(3f, data.Strength);
                int level = int.Parse(data.UserHeroLevel);
                // The radar value is strength over 0.19·L² + 1.445·L + 4. At level 1 this is 3 /
                // 5.635 ≈ 0.53, below the clamp, so the vertex sits at that fraction of PosInOne.
                // A value of 0 would show as 0.1, and anything over 1 as 1.
                float value = data.Strength / (0.19f * level * level + 1.445f * level + 4);
                var vertex = Child("SelectHeroWindow", "six_str").GetComponent<SixValueUI>();
                Assert.Equal(vertex.PosInOne * (value == 0 ? 0.1f : System.Math.Min(value, 1f)), vertex.transform.localPosition);

                // The second banner has no hero, so clicking it opens hero creation. Closing that
                // window and pressing start enters the game as the listed hero.
                Click(Child("SelectHeroWindow", "banner2"));
                Assert.True(MMUIManager.Instance.IsWindowOpen("CreateHeroWindow"));
                MMUIManager.Instance.CloseWindow("CreateHeroWindow");
                Click(Child("SelectHeroWindow", "startButton"));
                again.Until(() => GameManager.IsGameStart && MMUIManager.Instance.IsWindowOpen("FightWindow"));
                Assert.Equal(data.HeroUUID, User.Me.CurHero.HeroUUID);
            }
        }

        [Fact]
        public void QualityButtonHookAndRadarVertexClamp()
        {
            using (var game = new Game())
            {
                game.Start("quality");
                // A bare button with one child is enough for the component. SetFalse hides the
                // child, and SetActive shows both the child and the button.
                var button = new GameObject("quality");
                var hook = new GameObject("hook");
                hook.transform.SetParent(button.transform, false);
                var quality = button.AddComponent<IxdeZo.UI.ChooseQualityButtonUI>();
                quality.SetFalse();
                Assert.False(hook.activeSelf);
                quality.SetActive();
                Assert.True(hook.activeSelf && button.activeSelf);

                var vertex = Child("SelectHeroWindow", "six_int").GetComponent<SixValueUI>();
                var top = vertex.PosInOne;
                // Select is lazy, so each SetValue runs inside ToArray right before its own
                // position is read. 0 becomes 0.1, 3 clamps to 1, and -0.5 passes through
                // unchanged.
                var got = new[] { 0f, 0.5f, 1f, 3f, -0.5f }.Select(v => { vertex.SetValue(v); return vertex.transform.localPosition; });
                Assert.Equal(new[] { top * 0.1f, top * 0.5f, top, top, top * -0.5f }, got.ToArray());
            }
        }
    }
}
