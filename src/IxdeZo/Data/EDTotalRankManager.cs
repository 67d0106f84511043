/*
 * Keeps client-side copies of six leaderboards (power, activity power, stage, bonus, PvP damage
 * and guild total power) and the power-rank chest rewards. Each Get method either sends a server
 * request or re-casts its "Data" event so listeners reuse the cached list; the request is sent
 * when the list's refresh time was never set or is at least timeLimit minutes old. Server replies
 * come back through OnServerMessage, which routes each one by key to a Handler method; the handler
 * stamps the refresh time, rebuilds the list and casts the same event. Chest entries are built
 * from LocalData rows and must exist before Load or LoadFromServer can apply saved progress to
 * them. Save writes that progress back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using XLua;

namespace IxdeZo.Data
{

    [Hotfix(HotfixFlag.Stateless)]
    [LuaCallCSharp(GenFlag.No)]
    public class EDTotalRankManager : Singleton<EDTotalRankManager>
    {
        /// <summary>
        /// Cache lifetime in minutes for every leaderboard below; a list younger than this is
        /// served from memory instead of being requested again.
        /// </summary>
        private int timeLimit = 1;
        /// <summary>
        /// Each refresh time starts at DateTime.MinValue, which the Get methods treat as never
        /// fetched.
        /// </summary>
        private DateTime m_totalPowerRefreshTime;
        public DateTime TotalPowerRefreshTime
        {
            get { return m_totalPowerRefreshTime; }
            set { m_totalPowerRefreshTime = value; }
        }
        private DateTime m_totalStageRefreshTime;
        public DateTime TotalStageRefreshTime
        {
            get { return m_totalStageRefreshTime; }
            set { m_totalStageRefreshTime = value; }
        }
        private DateTime m_totalBonusRefreshTime;
        public DateTime TotalBonusRefreshTime
        {
            get { return m_totalBonusRefreshTime; }
            set { m_totalBonusRefreshTime = value; }
        }
        private DateTime m_totalPvpDamageRefreshTime;
        public DateTime TotalPvpDamageRefreshTime
        {
            get { return m_totalPvpDamageRefreshTime; }
            set { m_totalPvpDamageRefreshTime = value; }
        }
        private DateTime m_guildTotalPowerRefreshTime;
        public DateTime GuildTotalPowerRefreshTime
        {
            get { return m_guildTotalPowerRefreshTime; }
            set { m_guildTotalPowerRefreshTime = value; }
        }
        private DateTime m_activityPowerRefreshTime;
        public DateTime ActivityPowerRefreshTime
        {
            get { return m_activityPowerRefreshTime; }
            set { m_activityPowerRefreshTime = value; }
        }

        /// <summary>
        /// Reward rows for the power rank, filled once per InitLocalData from
        /// LocalData.PowerRankRewardList.
        /// </summary>
        public List<RankRewardInfo> PowerRankRewardInfo = new List<RankRewardInfo>();
        /// <summary>
        /// Chests keyed by row ID; several LocalData rows sharing an ID are merged into one chest
        /// by AddDataToDic.
        /// </summary>
        public Dictionary<int, RankChestInfo> AllRankChestInfo = new Dictionary<int, RankChestInfo>();
        public List<RankRewardInfo> PvpDamageRewardInfo = new List<RankRewardInfo>();

        /// <summary>
        /// True as soon as any chest is completed but not yet received, e.g. chests {completed,
        /// received} and {completed, not received} give true; an empty dictionary gives false.
        /// </summary>
        public bool HasPowerRankPrice
        {
            get
            {
                foreach (var v in AllRankChestInfo)
                {
                    if ((bool) v.Value.IsCompleted && !(bool) v.Value.IsReceived)
                        return true;
                }
                return false;
            }
        }
        /// <summary>
        /// The leaderboard lists are cleared and refilled by their handlers only when the reply
        /// holds a JSON array, so otherwise they keep the previous contents.
        /// </summary>
        public List<PvpSimpleInfo> PowerRank = new List<PvpSimpleInfo>();
        public List<ActivityPowerInfo> ActivityPowerRank = new List<ActivityPowerInfo>();
        public List<PvpSimpleInfo> StageRank = new List<PvpSimpleInfo>();
        public List<PvpSimpleInfo> BonusRank = new List<PvpSimpleInfo>();
        public List<PvpDamageAccountInfo> PvpDamageRank = new List<PvpDamageAccountInfo>();
        public List<GuildTotalPowerInfo> GuildTotalPowerRank = new List<GuildTotalPowerInfo>();
        /// <summary>
        /// The current player's guild entry, read from the "myRank" object of the guild reply
        /// rather than looked up in GuildTotalPowerRank.
        /// </summary>
        public GuildTotalPowerInfo MyGuild;

        /// <summary>
        /// Subscribes EventHandler to the given message type; InitEventListener uses "Data", which
        /// is also the type every rank event below is cast on.
        /// </summary>
        public void Register(string type)
        {
            Singleton<MessageManager>.Instance.AddListener(EventHandler, type);
        }

        public void Obsolete()
        {

        }

        /// <summary>
        /// Only "FinalAttriChange" is acted on; every other key on the channel is ignored.
        /// </summary>
        public void EventHandler(string key, Hashtable hash)
        {
            if (key == "FinalAttriChange")
            {
                RefreshPowerFight();
            }
        }

        /// <summary>
        /// All three collections are cleared first so that calling this again rebuilds them rather
        /// than appending duplicates.
        /// </summary>
        public override void InitLocalData()
        {
            PowerRankRewardInfo.Clear();
            AllRankChestInfo.Clear();
            PvpDamageRewardInfo.Clear();
            MonoSingleton<LocalData>.Instance.PowerRankRewardList.ForEach(t => { PowerRankRewardInfo.Add(new RankRewardInfo(t)); });
            MonoSingleton<LocalData>.Instance.PvpDamageRewardList.ForEach(t => { PvpDamageRewardInfo.Add(new RankRewardInfo(t)); });
            // Rows are added in LocalData order, so the first row for an ID creates the chest and
            // later rows only add rewards to it.
            MonoSingleton<LocalData>.Instance.RankChestList.ForEach(t => AddDataToDic(t, AllRankChestInfo));
        }

        /// <summary>
        /// Wires both inputs: replies from the server and "Data" events from MessageManager.
        /// </summary>
        public override void InitEventListener()
        {
            MonoSingleton<ServerManager>.Instance.OnServerMessageEvent += OnServerMessage;
            Register("Data");
        }

        /// <summary>
        /// The keys here are the same strings the Get methods pass to Send, so each request's reply
        /// reaches the matching handler; unknown keys fall through all checks untouched.
        /// </summary>
        public void OnServerMessage(string key, JsonData json)
        {
            if (key == "getPowerRank")
            {
                HandlerPowerRank(json);
            }
            if (key == "getActivityPowerRank")
            {
                HandlerActivityPowerRank(json);
            }
            if (key == "getStageRank")
            {
                HandlerStageRank(json);
            }
            if (key == "getBonusRank")
            {
                HandlerBonusRank(json);
            }
            if (key == "getPvpDamageRank")
            {
                HandlerPvpDamageRank(json);
            }
            if (key == "getGuildTotalPowerRank")
            {
                HandlerGuildTotalPowerRank(json);
            }
         }

        /// <summary>
        /// Setting every time back to MinValue makes the next call to each Get method go to the
        /// server, whatever the cache held.
        /// </summary>
        public void ResetRankData()
        {
            TotalPowerRefreshTime = DateTime.MinValue;
            TotalStageRefreshTime = DateTime.MinValue;
            TotalBonusRefreshTime = DateTime.MinValue;
            TotalPvpDamageRefreshTime = DateTime.MinValue;
            GuildTotalPowerRefreshTime = DateTime.MinValue;
            ActivityPowerRefreshTime = DateTime.MinValue;
        }

        /// <summary>
        /// The server request carries only the current hero's UUID; the reply arrives later through
        /// OnServerMessage and HandlerPowerRank.
        /// </summary>
        public void GetPowerRank()
        {
            // Example with timeLimit 1: refreshed 40 seconds ago gives 0.67 minutes, so the cached
            // list is reused; after 60 seconds it gives 1.0, so a new request is sent.
            if (TotalPowerRefreshTime < new DateTime(1900, 1, 1) ||
                (MonoSingleton<ServerManager>.Instance.CurrentServerTime - TotalPowerRefreshTime).TotalMinutes >= timeLimit)
            {
                var data = new JsonData();
                data["HeroUUID"] = User.Me.CurHero.HeroUUID;
                MonoSingleton<ServerManager>.Instance.Send("getPowerRank", data, "getPowerRank");
            }
            else
            {
                // Cache hit: the event is cast right away so callers waiting for it are notified
                // the same way as after a real reply.
                Singleton<MessageManager>.Instance.CastEvent("Data", "getPowerRank");
            }
        }

        /// <summary>
        /// Same throttle and request shape as GetPowerRank, with its own refresh time and key.
        /// </summary>
        public void GetActivityPowerRank()
        {
            if (ActivityPowerRefreshTime < new DateTime(1900, 1, 1) ||
                (MonoSingleton<ServerManager>.Instance.CurrentServerTime - ActivityPowerRefreshTime).TotalMinutes >= timeLimit)
            {
                var data = new JsonData();
                data["HeroUUID"] = User.Me.CurHero.HeroUUID;
                MonoSingleton<ServerManager>.Instance.Send("getActivityPowerRank", data, "getActivityPowerRank");
            }
            else
            {
                Singleton<MessageManager>.Instance.CastEvent("Data", "getActivityPowerRank");
            }
        }

        public void GetStageRank()
        {
            if (TotalStageRefreshTime < new DateTime(1900, 1, 1) ||
                (MonoSingleton<ServerManager>.Instance.CurrentServerTime - TotalStageRefreshTime).TotalMinutes >= timeLimit)
            {
                var data = new JsonData();
                data["HeroUUID"] = User.Me.CurHero.HeroUUID;
                MonoSingleton<ServerManager>.Instance.Send("getStageRank", data, "getStageRank");
            }
            else
            {
                Singleton<MessageManager>.Instance.CastEvent("Data", "getStageRank");
            }
        }

        public void GetBonusRank()
        {
            if (TotalBonusRefreshTime < new DateTime(1900, 1, 1) ||
                (MonoSingleton<ServerManager>.Instance.CurrentServerTime - TotalBonusRefreshTime).TotalMinutes >= timeLimit)
            {
                var data = new JsonData();
                data["HeroUUID"] = User.Me.CurHero.HeroUUID;
                MonoSingleton<ServerManager>.Instance.Send("getBonusRank", data, "getBonusRank");
            }
            else
            {
                Singleton<MessageManager>.Instance.CastEvent("Data", "getBonusRank");
            }
        }

        public void GetPvpDamageRank()
        {
            if (TotalPvpDamageRefreshTime < new DateTime(1900, 1, 1) ||
                (MonoSingleton<ServerManager>.Instance.CurrentServerTime - TotalPvpDamageRefreshTime).TotalMinutes >= timeLimit)
            {
                var data = new JsonData();
                data["HeroUUID"] = User.Me.CurHero.HeroUUID;
                MonoSingleton<ServerManager>.Instance.Send("getPvpDamageRank", data, "getPvpDamageRank");
            }
            else
            {
                Singleton<MessageManager>.Instance.CastEvent("Data", "getPvpDamageRank");
            }
        }

        /// <summary>
        /// Uses the key "getGuildTotalPowerRank" both for sending and for the cached event,
        /// matching the key handled in OnServerMessage.
        /// </summary>
        public void GetGuildPowerRank()
        {
            if (GuildTotalPowerRefreshTime < new DateTime(1900, 1, 1) ||
                (MonoSingleton<ServerManager>.Instance.CurrentServerTime - GuildTotalPowerRefreshTime).TotalMinutes >= timeLimit)
            {
                var data = new JsonData();
                data["HeroUUID"] = User.Me.CurHero.HeroUUID;
                MonoSingleton<ServerManager>.Instance.Send("getGuildTotalPowerRank", data, "getGuildTotalPowerRank");
            }
            else
            {
                Singleton<MessageManager>.Instance.CastEvent("Data", "getGuildTotalPowerRank");
            }
        }

        /// <summary>
        /// The player's own rank and the refresh time are stored before the array type is checked,
        /// so they change even when the else branch only logs.
        /// </summary>
        private void HandlerPowerRank(JsonData data)
        {
            var jsonRanks = data["pvpRank"];
            // int.Parse throws FormatException if "myRank" does not hold an integer, which stops
            // the handler before the refresh time or list is touched.
            User.Me.CurHero.PowerRank = int.Parse(data["myRank"].ToString());
            TotalPowerRefreshTime = MonoSingleton<ServerManager>.Instance.CurrentServerTime;
            if (jsonRanks.GetJsonType() == JsonType.Array)
            {
                PowerRank.Clear();
                for (int i = 0; i < jsonRanks.Count; i++)
                {
                    // "power" makes CreateSimplePvpInfo copy CurrentRank into PowerRank for each
                    // entry.
                    var info = CreateSimplePvpInfo(jsonRanks[i], "power");
                    PowerRank.Add(info);
                }
                Singleton<MessageManager>.Instance.CastEvent("Data", "getPowerRank");
            }
            else
            {
                Debug.LogError("Invalid jsonArray data when refresh recommend power rank request");
            }
        }

        /// <summary>
        /// Reads only HeroUUID, Name and CurrentRank per entry and, unlike the other power handler,
        /// never writes a rank onto User.Me.
        /// </summary>
        private void HandlerActivityPowerRank(JsonData data)
        {
            var jsonRanks = data["pvpRank"];
            ActivityPowerRefreshTime = MonoSingleton<ServerManager>.Instance.CurrentServerTime;
            if (jsonRanks.GetJsonType() == JsonType.Array)
            {
                ActivityPowerRank.Clear();
                for (int i = 0; i < jsonRanks.Count; i++)
                {
                    var heroUUID = jsonRanks[i]["HeroUUID"].ToString();
                    var name = jsonRanks[i]["Name"].ToString();
                    var currentRank = int.Parse(jsonRanks[i]["CurrentRank"].ToString());
                    var info = new ActivityPowerInfo(heroUUID, name, currentRank);
                    ActivityPowerRank.Add(info);
                }
                Singleton<MessageManager>.Instance.CastEvent("Data", "getActivityPowerRank");
            }
            else
            {
                Debug.LogError("Invalid jsonArray data when refresh recommend power rank request");
            }
        }

        /// <summary>
        /// Same flow as HandlerPowerRank, storing the player's rank in StageRank and tagging
        /// entries with "stage".
        /// </summary>
        private void HandlerStageRank(JsonData data)
        {
            var jsonRanks = data["pvpRank"];
            var myRank = int.Parse(data["myRank"].ToString());
            User.Me.CurHero.StageRank = myRank;
            TotalStageRefreshTime = MonoSingleton<ServerManager>.Instance.CurrentServerTime;
            if (jsonRanks.GetJsonType() == JsonType.Array)
            {
                StageRank.Clear();
                for (int i = 0; i < jsonRanks.Count; i++)
                {
                    var info = CreateSimplePvpInfo(jsonRanks[i], "stage");
                    StageRank.Add(info);
                }
                Singleton<MessageManager>.Instance.CastEvent("Data", "getStageRank");
            }
            else
            {
                Debug.LogError("Invalid jsonArray data when refresh recommend friend request");
            }
        }

        /// <summary>
        /// Same flow as HandlerPowerRank, storing the player's rank in BonusRank and tagging
        /// entries with "bonus".
        /// </summary>
        private void HandlerBonusRank(JsonData data)
        {
            var jsonRanks = data["pvpRank"];
            User.Me.CurHero.BonusRank = int.Parse(data["myRank"].ToString());
            TotalBonusRefreshTime = MonoSingleton<ServerManager>.Instance.CurrentServerTime;
            if (jsonRanks.GetJsonType() == JsonType.Array)
            {
                BonusRank.Clear();
                for (int i = 0; i < jsonRanks.Count; i++)
                {
                    var info = CreateSimplePvpInfo(jsonRanks[i], "bonus");
                    BonusRank.Add(info);
                }
                Singleton<MessageManager>.Instance.CastEvent("Data", "getBonusRank");
            }
            else
            {
                Debug.LogError("Invalid jsonArray data when refresh recommend friend request");
            }
        }

        /// <summary>
        /// The list comes from "guildTotalPowerRank", not "pvpRank", and each entry is mapped by
        /// JsonHelper from its JSON text rather than read field by field.
        /// </summary>
        private void HandlerGuildTotalPowerRank(JsonData data)
        {
            var jsonRanks = data["guildTotalPowerRank"];
            // MyGuild is replaced before the array check, so it updates even when the list is left
            // as it was.
            MyGuild =
                JsonHelper.Deserialize<GuildTotalPowerInfo>(data["myRank"].ToJson());

            GuildTotalPowerRefreshTime = MonoSingleton<ServerManager>.Instance.CurrentServerTime;
            if (jsonRanks.GetJsonType() == JsonType.Array)
            {
                GuildTotalPowerRank.Clear();
                for (int i = 0; i < jsonRanks.Count; i++)
                {
                    var info =
                        JsonHelper.Deserialize<GuildTotalPowerInfo>(jsonRanks[i].ToJson());
                    GuildTotalPowerRank.Add(info);
                }
                Singleton<MessageManager>.Instance.CastEvent("Data", "getGuildTotalPowerRank");
            }
            else
            {
                Debug.LogError("Invalid jsonArray data when refresh recommend friend request");
            }
        }

        /// <summary>
        /// Entries are built by CreatePvpDamageInfo, which reads a smaller set of fields than the
        /// other leaderboards.
        /// </summary>
        private void HandlerPvpDamageRank(JsonData data)
        {
            var jsonRanks = data["pvpRank"];
            User.Me.CurHero.PvpDamageRank = int.Parse(data["myRank"].ToString());
            TotalPvpDamageRefreshTime = MonoSingleton<ServerManager>.Instance.CurrentServerTime;
            if (jsonRanks.GetJsonType() == JsonType.Array)
            {
                PvpDamageRank.Clear();
                for (int i = 0; i < jsonRanks.Count; i++)
                {
                    var info = CreatePvpDamageInfo(jsonRanks[i]);
                    PvpDamageRank.Add(info);
                }
                Singleton<MessageManager>.Instance.CastEvent("Data", "getPvpDamageRank");
            }
            else
            {
                Debug.LogError("Invalid jsonArray data when refresh recommend friend request");
            }
        }

        /// <summary>
        /// Builds one leaderboard row; type decides which rank field receives CurrentRank, and any
        /// other value leaves all three rank fields as the constructor set them.
        /// </summary>
        private PvpSimpleInfo CreateSimplePvpInfo(JsonData data, string type)
        {
            // These fields are read without a presence check, so each entry must carry them.
            var heroUUID = data["HeroUUID"].ToString();
            var name = data["Name"].ToString();
            var curLevel = int.Parse(data["CurLevel"].ToString());
            var heroType = (HeroType)Enum.Parse(typeof(HeroType), data["HeroType"].ToString());
            var power = int.Parse(data["Power"].ToString());
            var pvpRank = int.Parse(data["PvpRank"].ToString());
            // UpgradeLevel, CardType and Privilege are optional; an entry without them gets 0 for
            // each.
            int upgradeLevel = 0;
            if (((IDictionary)data).Contains("UpgradeLevel"))
            {
                upgradeLevel = int.Parse(data["UpgradeLevel"].ToString());
            }
            int cardType = 0;
            if (((IDictionary)data).Contains("CardType"))
            {
                cardType = int.Parse(data["CardType"].ToString());
            }

            int privilege = 0;
            if (((IDictionary)data).Contains("Privilege"))
            {
                privilege = int.Parse(data["Privilege"].ToString());
            }
            // CurMaxStage and BonusScore are parsed for every type, even for power rows.
            var curMaxStage = int.Parse(data["CurMaxStage"].ToString());
            var bonusScore = int.Parse(data["BonusScore"].ToString());
            var info = new PvpSimpleInfo(heroUUID, power, name, heroType, curLevel, pvpRank, cardType, privilege,
                upgradeLevel, curMaxStage, bonusScore);
            // Example: type "stage" with CurrentRank "7" sets StageRank to 7 and leaves BonusRank
            // and PowerRank unset by this method.
            switch (type)
            {
                case "bonus":
                    info.BonusRank = int.Parse(data["CurrentRank"].ToString());
                    break;
                case "power":
                    info.PowerRank = int.Parse(data["CurrentRank"].ToString());
                    break;
                case "stage":
                    info.StageRank = int.Parse(data["CurrentRank"].ToString());
                    break;
            }
            return info;
        }

        /// <summary>
        /// Only HeroUUID, Name, PvpDamage and PvpRank are read; PvpDamage is parsed as int.
        /// </summary>
        private PvpDamageAccountInfo CreatePvpDamageInfo(JsonData data)
        {
            var heroUUID = data["HeroUUID"].ToString();
            var name = data["Name"].ToString();
            var damage = int.Parse(data["PvpDamage"].ToString());
            var pvpRank = int.Parse(data["PvpRank"].ToString());

            var info = new PvpDamageAccountInfo(heroUUID, name, pvpRank, damage);
            return info;
        }

        /// <summary>
        /// Merges LocalData rows into chests by ID: three rows with ID 5 give one chest built from
        /// the first row, with two more CommonRewardData entries added from the other two.
        /// </summary>
        private void AddDataToDic(EDActivityData data, Dictionary<int, RankChestInfo> theDic)
        {
            if (theDic.ContainsKey(data.ID))
            {
                // Enum.Parse throws if RewardType does not name a CommonRewardType member.
                theDic[data.ID].RewardList.Add(new CommonRewardData((CommonRewardType)Enum.Parse(typeof(CommonRewardType), data.RewardType), data.RewardID, data.RewardNum));
            }
            else
            {
                theDic.Add(data.ID, new RankChestInfo(data));
            }
        }

        /// <summary>
        /// Rebuilds only the chests, leaving the reward lists from InitLocalData in place, so any
        /// received or completed state on the old chests is dropped.
        /// </summary>
        public override void InitNewHeroData()
        {
            AllRankChestInfo.Clear();
            MonoSingleton<LocalData>.Instance.RankChestList.ForEach(t => AddDataToDic(t, AllRankChestInfo));
        }

        /// <summary>
        /// Sets every chest's progress to the same MaxFight value; it runs on each
        /// "FinalAttriChange" event and after ResetPowerRankData.
        /// </summary>
        public void RefreshPowerFight()
        {
            foreach (var v in AllRankChestInfo)
            {
                v.Value.CurrentValue = Singleton<GameStatisticsData>.Instance.MaxFight;
            }
        }

        /// <summary>
        /// Clears the received flag on every chest, then refreshes progress so completion reflects
        /// the current MaxFight.
        /// </summary>
        public void ResetPowerRankData()
        {
            foreach (var v in AllRankChestInfo)
                v.Value.IsReceived = false;
            RefreshPowerFight();
        }

        /// <summary>
        /// Save runs after GetReward so the changed chest state is stored before listeners react to
        /// "GetRankChestReward".
        /// </summary>
        public void GetChestReward(RankChestInfo chest)
        {
            chest.GetReward();
            Save();
            Singleton<MessageManager>.Instance.CastEvent("Data", "GetRankChestReward");
        }

        /// <summary>
        /// Collects one save record per chest, in dictionary order, then writes the same list to
        /// local storage and to the server.
        /// </summary>
        public void Save()
        {
            //存储本地和向服务器发送數據在这里

            List<EDActivitySaveData> allSaveData = new List<EDActivitySaveData>();
            foreach (var v in AllRankChestInfo)
                allSaveData.Add(v.Value.GetSaveData());
            // "PowerRankReward" is the key that Load reads back.
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("PowerRankReward", allSaveData);

            //把存档数据发到服务器
            Singleton<ServerDataManager>.Instance.SavePowerRankReward(allSaveData);

        }

        /// <summary>
        /// Applies locally saved progress; records whose ID has no chest are skipped, so the chests
        /// must be built first by InitLocalData or InitNewHeroData.
        /// </summary>
        public void Load()
        {
            var allSaveData = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroDataList<EDActivitySaveData>("PowerRankReward");
            if (allSaveData != null)
            {
                foreach (var v in allSaveData)
                {
                    if (AllRankChestInfo.ContainsKey(v.ID))
                        AllRankChestInfo[v.ID].RefreshActivity(v);
                }
            }
        }

        /// <summary>
        /// Expects the save under "powerRankReward" and then "PowerRankReward", and applies it with
        /// the same ID-matching rule as Load.
        /// </summary>
        public void LoadFromServer(JsonData data)
        {
            //这个是读取存档数据的函数
            var temprankrewardinfo = data["powerRankReward"];
            if (temprankrewardinfo != null)
            {
                if (temprankrewardinfo["PowerRankReward"] != null)
                {
                    // The nested value is turned back into JSON text and parsed as a list of save
                    // records.
                    List<EDActivitySaveData> allSaveData = JsonHelper.JsonToClasses<EDActivitySaveData>(temprankrewardinfo["PowerRankReward"].ToString());
                    foreach (var v in allSaveData)
                    {
                        if (AllRankChestInfo.ContainsKey(v.ID))
                            AllRankChestInfo[v.ID].RefreshActivity(v);
                    }

                }
            }
        }
    }
}
