// Stand-in for the game's server, which is not rebuilt: the dispatch of client events, and the account events
// (login, createHero, selectHero, refresh, reConnect, logout, changeName, the login queue, heartBeat, daily reset,
// recoveryData, revivalHero). Each reply carries every key the client's handler reads, as the JSON type it casts to.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class GameEvents
    {
        readonly GameServerHost host;
        readonly Dictionary<string, Action<Session, JsonNode>> handlers = new Dictionary<string, Action<Session, JsonNode>>();
        GameStore Store { get { return host.Store; } }

        public GameEvents(GameServerHost host)
        {
            this.host = host;
            handlers["login"] = Login;
            handlers["createHero"] = CreateHero;
            handlers["selectHero"] = SelectHero;
            handlers["refresh"] = Refresh;
            handlers["reConnect"] = ReConnect;
            handlers["logout"] = Logout;
            handlers["changeName"] = ChangeName;
            handlers["getWaitingStatus"] = GetWaitingStatus;
            handlers["heartBeat"] = (s, d) => Store.Pongs++;
            handlers["confirmRefresh"] = (s, d) => { var h = HeroOf(s, d); if (h != null) h.RefreshDay = Store.GameDay; };
            handlers["recoveryData"] = (s, d) => { var h = HeroOf(s, d); if (h != null) s.Send("recoveryData", Store.Recovery(h.HeroUUID)); };
            handlers["revivalHero"] = RevivalHero;
            RegisterMailPurchase();
            RegisterChatRank();
        }

        /// <summary>Answers an event, or keeps it as the hero's last upload of that name (the Save* events get no reply).</summary>
        public void Handle(Session s, string name, JsonNode data)
        {
            Action<Session, JsonNode> handler;
            if (name != null && handlers.TryGetValue(name, out handler))
                handler(s, data);
            else if (name != null)
                Store.Upload(UuidIn(data) ?? s.HeroUUID, name, data);
            // Rebinding a link (reConnect) is not activity: the hero's last time stays as it was.
            var hero = Store.Hero(s.HeroUUID);
            if (hero != null && name != "reConnect")
                hero.LastTime = Store.UnixNow;
        }

        public void Left(Session s)
        {
            var hero = Store.Hero(s.HeroUUID);
            if (hero != null)
                hero.LastTime = Store.UnixNow;
        }

        /// <summary>At a new game day (05:00) the heroes in play get needRefreshCommonData (with the event schedule, when one
        /// is set) and needRefreshSignUp.</summary>
        public void NewDay()
        {
            foreach (var s in host.Sessions)
            {
                var hero = Store.Hero(s.HeroUUID);
                if (hero == null || hero.RefreshDay >= Store.GameDay)
                    continue;
                hero.RefreshDay = Store.GameDay;
                var common = new JsonObject();
                if (Store.LoginExtras["activityKey"] != null)
                    common["activityKey"] = J.Clone(Store.LoginExtras["activityKey"]);
                s.Send("needRefreshCommonData", common);
                s.Send("needRefreshSignUp", new JsonObject());
            }
        }

        /// <summary>The hero an event is about: its HeroUUID (or heroUUID, myUUID, heroUUId) field, else the session's hero.</summary>
        HeroRecord HeroOf(Session s, JsonNode data) { return Store.Hero(UuidIn(data) ?? s.HeroUUID); }

        static string UuidIn(JsonNode data)
        {
            if (data is JsonArray a && a.Count > 0)
                data = a[0];
            foreach (string key in new[] { "HeroUUID", "heroUUID", "myUUID", "heroUUId" })
                if (J.S(data, key) != null)
                    return J.S(data, key);
            return null;
        }

        static JsonObject Fail(string error) { return new JsonObject { ["isSuccess"] = false, ["error"] = error }; }
        static JsonObject Fail(int errorCode, string errorInfo) { return new JsonObject { ["isSuccess"] = false, ["errorCode"] = errorCode, ["errorInfo"] = errorInfo }; }

        bool PlayedElsewhere(Session s, string heroUUID) { return host.Sessions.Any(o => o != s && o.HeroUUID == heroUUID); }

        #region 登录与角色
        void Login(Session s, JsonNode d)
        {
            string userName = J.S(d, "userName");
            if (string.IsNullOrEmpty(userName))
            {
                s.Send("login", Fail(999, "用户名不能为空"));
                return;
            }
            UserRecord user;
            bool isRegister = !Store.Users.TryGetValue(userName, out user);
            if (isRegister)
                user = Store.NewUser(userName);
            // The same account on another client is told it logged in elsewhere.
            foreach (var other in host.Sessions.Where(o => o != s && o.UserId == user.UserId))
            {
                other.Send("loginElsewhere", new JsonObject());
                other.UserId = other.HeroUUID = null;
            }
            s.UserId = user.UserId;
            s.HeroUUID = null;
            s.Send("login", new JsonObject
            {
                ["isSuccess"] = true,
                ["userId"] = user.UserId,
                ["isRegister"] = isRegister,
                ["userHeroInfo"] = new JsonArray(user.Heroes.Select(id => (JsonNode)Store.HeroBase(Store.Heroes[id])).ToArray()),
            });
        }

        static readonly string[] HeroTypes = { "Warrior", "Knight", "Archer", "Mage" };

        string NameError(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return "名字不能为空";
            if (Store.Heroes.Values.Any(h => h.UserHeroName == name.Trim())) return "该名字已被使用";
            return null;
        }

        void CreateHero(Session s, JsonNode d)
        {
            var user = Store.UserOf(s.UserId ?? J.S(d, "userId"));
            string name = J.S(d, "userHeroName");
            string error = user == null ? "请先登录" : NameError(name)
                ?? (!HeroTypes.Contains(J.S(d, "heroType")) ? "职业不存在" : user.Heroes.Count >= 4 ? "角色数量已满" : null);
            if (error != null)
            {
                s.Send("createHero", Fail(error));
                return;
            }
            var hero = Store.NewHero(user, J.S(d, "heroType"), name.Trim());
            Enter(s, hero);
            var reply = new JsonObject { ["isSuccess"] = true };
            HeroKeys(hero, reply);
            LoginKeys(s, hero, reply);
            s.Send("createHero", reply);
        }

        void SelectHero(Session s, JsonNode d)
        {
            var hero = Store.Hero(J.S(d, "HeroUUID"));
            if (hero == null || hero.UserId != s.UserId)
            {
                s.Send("selectHero", Fail(999, "角色不存在"));
                return;
            }
            if (PlayedElsewhere(s, hero.HeroUUID))
            {
                s.Send("selectHero", Fail(2, "当前角色已在其他客户端登录"));
                return;
            }
            Enter(s, hero);
            bool needAllData = J.B(d, "NeedAllData");
            var reply = new JsonObject { ["isSuccess"] = true };
            HeroKeys(hero, reply);
            reply["NeedAllData"] = needAllData;
            if (needAllData)
                reply["recoveryData"] = Store.Recovery(hero.HeroUUID);
            LoginKeys(s, hero, reply);
            if (Store.Announcement != "")
                reply["announcement"] = Store.Announcement;
            s.Send("selectHero", reply);
        }

        /// <summary>The session now plays the hero and sits in the first chat room with space.</summary>
        void Enter(Session s, HeroRecord hero)
        {
            s.HeroUUID = hero.HeroUUID;
            s.InGuildRoom = false;
            s.InQueue = false;
            if (s.RoomId == 0)
                s.RoomId = (Store.Rooms.FirstOrDefault(r => Members(r) < r.Capacity) ?? Store.Rooms[0]).Id;
        }

        static void HeroKeys(HeroRecord hero, JsonObject reply)
        {
            reply["HeroType"] = hero.HeroType;
            reply["UserHeroName"] = hero.UserHeroName;
            reply["HeroUUID"] = hero.HeroUUID;
        }

        /// <summary>
        /// The keys of createHero/selectHero/refresh that AccountManager and the TimeRelateEvent/ResetEvent listeners read:
        /// times (Unix seconds as text), the daily flags (JSON bools, true once per game day), friend-coin counts, the mails,
        /// purchase counts, card end times, the chat room, then any test extras.
        /// </summary>
        void LoginKeys(Session s, HeroRecord hero, JsonObject reply)
        {
            bool newDay = hero.RefreshDay < Store.GameDay;
            hero.RefreshDay = Store.GameDay;
            var room = Store.Rooms.First(r => r.Id == s.RoomId);
            reply["lastTime"] = hero.LastTime.ToString();
            reply["curTime"] = Store.UnixNow.ToString();
            reply["createdTime"] = Store.TimeText(hero.Created);
            reply["needRefreshCommonData"] = newDay;
            reply["needRefreshSignUp"] = newDay;
            reply["FCReceiveTime"] = 10;
            reply["FCSendTime"] = 10;
            reply["emailData"] = new JsonArray(hero.Mails.Select(m => m.DeepClone()).ToArray());
            reply["purchaseData"] = Store.PurchaseData(hero);
            Store.CardTimes(hero, reply);
            reply["RoomId"] = room.Id;
            reply["RoomName"] = room.Name;
            reply["isInGuildRoom"] = s.InGuildRoom;
            foreach (var extra in Store.LoginExtras)
                reply[extra.Key] = J.Clone(extra.Value);
        }

        void Refresh(Session s, JsonNode d)
        {
            var hero = HeroOf(s, d);
            if (hero == null)
            {
                s.Send("refresh", Fail(999, "角色不存在"));
                return;
            }
            Enter(s, hero);
            var reply = new JsonObject { ["isSuccess"] = true };
            LoginKeys(s, hero, reply);
            s.Send("refresh", reply);
        }

        /// <summary>After a dropped link the client rebinds its hero to the new connection.</summary>
        void ReConnect(Session s, JsonNode d)
        {
            var hero = HeroOf(s, d);
            if (hero == null)
                s.Send("reConnect", new JsonObject { ["isSuccess"] = false, ["errorCode"] = 1 });
            else if (PlayedElsewhere(s, hero.HeroUUID))
                s.Send("reConnect", new JsonObject { ["isSuccess"] = false, ["errorCode"] = 2 });
            else
            {
                s.UserId = hero.UserId;
                Enter(s, hero);
                s.Send("reConnect", new JsonObject { ["isSuccess"] = true, ["errorCode"] = 0 });
            }
        }

        void Logout(Session s, JsonNode d)
        {
            Left(s);
            s.HeroUUID = null;
            s.Send("logout", new JsonObject { ["isSuccess"] = true });
        }

        void ChangeName(Session s, JsonNode d)
        {
            var hero = HeroOf(s, d);
            string name = J.S(d, "NewName");
            string error = hero == null ? "角色不存在" : NameError(name);
            if (error != null)
            {
                s.Send("changeName", Fail(error));
                return;
            }
            hero.UserHeroName = name.Trim();
            s.Send("changeName", new JsonObject { ["isSuccess"] = true, ["newName"] = hero.UserHeroName });
        }

        /// <summary>No wait unless a test set a queue; waiting clients get a new status whenever the queue changes.</summary>
        void GetWaitingStatus(Session s, JsonNode d)
        {
            s.QueueIsCreate = J.B(d, "IsCreate");
            SendWaitingStatus(s);
        }

        public void SendWaitingStatus(Session s)
        {
            s.InQueue = Store.QueueLength > 0;
            s.Send("getWaitingStatus", new JsonObject
            {
                ["isSuccess"] = true,
                ["waitingData"] = new JsonObject { ["NeedWaiting"] = s.InQueue, ["IsCreateHero"] = s.QueueIsCreate, ["WaitingNum"] = Store.QueueLength },
            });
        }
        #endregion

        // revivalHero field -> (upload event, field) it replaces; unlisted fields keep their names.
        static readonly (string Event, string Fields)[] Revival =
        {
            ("heroCommonData", "BagCapacity CurMaxStage LeftAttribute CurLevel CurExp Gold MeltValue CurrentHonour TotalHonour FriendCoin Diamond CurrentPower StageChestData"),
            ("heroAttriData", "Strength Spirit Intelligence Agility Stamina Luck"),
            ("heroEquipData", "BagEquipData WearEquipData ForgeEquipData ForgeCostData"),
            ("heroSkillData", "SkillData SkillSlotData"),
            ("heroItemData", "ItemData"),
            ("gameStatisticData", "GameStatisticData"),
            ("petData", "PetData"),
            ("petSlot", "PetSlotData"),
            ("commonStoreData", "StoreItemData"),
            ("heroGeniusData", "GeniusList=GeniusData GeniusSlot=GeniusSlotData GeniusFrag=GeniusFragData"),
            ("saveEquipedJewelData", "EquipedJewelData"),
            ("saveBagJewelData", "BagJewelData"),
        };

        /// <summary>A rebirth sends the whole reset hero state; it replaces the stored saves, then the client logs out.</summary>
        void RevivalHero(Session s, JsonNode d)
        {
            var hero = HeroOf(s, d);
            if (hero != null && d is JsonObject data)
            {
                foreach (var (ev, fields) in Revival)
                {
                    var up = J.Clone(Store.Up(hero.HeroUUID, ev)) as JsonObject ?? new JsonObject { ["HeroUUID"] = hero.HeroUUID };
                    foreach (string[] f in fields.Split(' ').Select(f => f.Split('=')))
                        if (data.ContainsKey(f[0]))
                            up[f[f.Length - 1]] = J.Clone(data[f[0]]);
                    Store.Upload(hero.HeroUUID, ev, up);
                }
            }
            s.Send("revivalHero", new JsonObject { ["isSuccess"] = hero != null });
        }
    }
}
