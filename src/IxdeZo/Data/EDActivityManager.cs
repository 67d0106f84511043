/*
 * Tracks the current hero's time-limited activities: a seven-day login set, a first-purchase
 * bundle, and activities announced by the server, all keyed by button name. Login and refresh
 * events and server messages feed GetKeyFromServer. It rebuilds ActivityKeyList, merges entries
 * into AllActivityDic and then sends each reward block to the purchase, gift or rank manager that
 * owns it. Setting ActivityDay pushes the day into every login entry and rebuilds the
 * first-purchase rewards from local data. Save writes shared counters, some owned by
 * PurchaseActivityManager, plus each login entry, both locally and to the server. Load and
 * LoadServerData read them back and index SevenDayLogInActivityDic by ID, so InitLocalData or
 * InitNewHeroData must have filled it first.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using MMGame;
using FensaVel.UI;
using UnityEngine;
using System;
using System.Collections;

namespace IxdeZo.Data
{
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public class EDActivityManager:Singleton<EDActivityManager>
    {

        /// <summary>
        /// Within this class it is only copied into and out of the saved common data.
        /// </summary>
        public int activityKey;
        /// <summary>
        /// Button names of the server activities that were in time at the last GetKeyFromServer, in
        /// server order. The Is...Activity flags and GetShowActivity read it, and it is cleared and
        /// refilled on each successful call.
        /// </summary>
        public List<string> ActivityKeyList = new List<string>();
        /// <summary>
        /// Holds every activity ever known, keyed by button name. The constructor seeds the
        /// first-buy and seven-day entries. Server entries are added or updated here but never
        /// removed, so being in this dictionary does not mean an activity is running.
        /// </summary>
        public Dictionary<string, ActivityInfo> AllActivityDic = new  Dictionary<string, ActivityInfo>();
        //活动日期
        private ObscuredInt activityDay;
        /// <summary>
        /// Only assignments through this property run SetActivityValue; InitNewHeroData writes the
        /// backing field directly and skips that step.
        /// </summary>
        public ObscuredInt ActivityDay
        {
            set
            {
                activityDay = value;
                SetActivityValue(activityDay);
            }
            get { return activityDay; }
        }

        private string serverKey;

        #region 活动变量
        /// <summary>
        /// True as soon as any seven-day entry is completed but not yet received; an empty
        /// dictionary gives false.
        /// </summary>
        public bool HasNewActivity
        {
            get
            {
                foreach(EDActivityInfo info in SevenDayLogInActivityDic.Values)
                {
                    if(info.IsCompleted && !info.IsReceived)
                    {
                        return true;
                    }
                    
                }

                return false;
            }
        }
        //天才药剂师
        public bool IsInGeniusActivity
        {
            get { return ActivityKeyList.Contains("btn_geniusTence"); }
        }
        /// <summary>
        /// Reads AllActivityDic rather than ActivityKeyList, so a stored entry's discount is
        /// returned whether or not the activity is listed now; without an entry the result is 0.5.
        /// </summary>
        public ObscuredFloat GeniusDiscount
        {
            get
            {
                var discount = 0.5f;
                if (AllActivityDic.ContainsKey("btn_geniusTence"))
                {
                    discount = AllActivityDic["btn_geniusTence"].DiscountValue;
                }
                return discount;
            }
        }

        //动物驯服
        public bool IsInPetActivity
        {
            get { return ActivityKeyList.Contains("btn_petTence"); }
        }
        public ObscuredFloat PetDiscount
        {
            get
            {
                float discount = 0.5f;
                if (AllActivityDic.ContainsKey("btn_petTence"))
                {
                    discount = AllActivityDic["btn_petTence"].DiscountValue;
                }
                return discount;
            }
        }

        //炼器商人
        public bool IsMakeEquipActivity
        {
            get { return ActivityKeyList.Contains("btn_melten"); }
        }
        /// <summary>
        /// Same lookup as the other discounts, but the fallback when no "btn_melten" entry exists
        /// is 0.7.
        /// </summary>
        public ObscuredFloat MakeDiscount
        {
            get
            {
                var discount = 0.7f;
                if (AllActivityDic.ContainsKey("btn_melten"))
                {
                    discount = AllActivityDic["btn_melten"].DiscountValue;
                }
                return discount;
            }
        }
        //奖励翻倍活动
        //精英关卡奖励翻倍
        public bool IsDungeonRewardDouble
        {
            get { return ActivityKeyList.Contains("btn_dungeonDouble"); }
        }

        //竞技场奖励翻倍
        public bool IsPvpRewardDouble
        {
            get { return ActivityKeyList.Contains("btn_pvpDouble"); }
        }

        //秘密关卡奖励翻倍
        public bool IsSecretRewardDouble
        {
            get { return ActivityKeyList.Contains("btn_secretDouble"); }
        }

        #endregion



        #region 首购有礼

        public FirstBuyActivityInfo FirstBuyActivity;
        /// <summary>
        /// Keyed by login-day data ID. Local data rows that share an ID collapse into one entry
        /// carrying several rewards (see AddDataToDic).
        /// </summary>
        public Dictionary<int, EDActivityInfo> SevenDayLogInActivityDic = new Dictionary<int, EDActivityInfo>();

        private bool isFirstBuyGet;
        public bool IsFirstBuyGet
        {
            get { return isFirstBuyGet;}
            private set { isFirstBuyGet = value; }
        }
        public List<CommonRewardData> FirstBuyRewardList = new List<CommonRewardData>();

        #endregion

        /// <summary>
        /// Registers the first-buy and seven-day entries under fixed button names, so later server
        /// updates to those names change these objects instead of adding new ones.
        /// </summary>
        public EDActivityManager()
        {
            FirstBuyInfo info = new FirstBuyInfo();
            info.ButtonName = "btn_firstBuy";
            AllActivityDic.Add(info.ButtonName, info);


            SevenDayLoginInfo logInfo = new SevenDayLoginInfo();
            logInfo.ButtonName = "btn_sevenDay";
            // Ties the seven-day entry's reset callback to ResetSevenDayLogin, so a reset of that
            // entry rebuilds the whole login set.
            logInfo.ResetDataCallBack += ResetSevenDayLogin;
            AllActivityDic.Add(logInfo.ButtonName,logInfo);

            
        }

        public void Register(string type)
        {
            Singleton<MessageManager>.Instance.AddListener(EventHandler,type);
        }

        public void EventHandler(string key, Hashtable hash)
        {
        }


        /// <summary>
        /// The dictionary is cleared before refilling, because AddDataToDic appends rewards to any
        /// ID already present and would otherwise duplicate them. ActivityDay goes through the
        /// property, so 0 is pushed into the new entries and the first-buy list is rebuilt before
        /// both managers save.
        /// </summary>
        public void ResetSevenDayLogin()
        {
            SevenDayLogInActivityDic.Clear();
            MonoSingleton<LocalData>.Instance.SevenDayLoginList.ForEach(data => AddDataToDic(data));
            ActivityDay = 0;

            Save();
            Singleton<TimeLimitedGiftManager>.Instance.Save();
        }

        
        public override void InitLocalData()
        {
            // Does not clear first, so it expects an empty dictionary; a second run would append
            // every row's reward again to the existing entries.
            MonoSingleton<LocalData>.Instance.SevenDayLoginList.ForEach(data => AddDataToDic(data));
        }

        /// <summary>
        /// Writing the field and not the property means SetActivityValue does not run, so login
        /// entries keep their default CurrentValue and FirstBuyActivity stays as it was.
        /// </summary>
        public override void InitNewHeroData()
        {

            SevenDayLogInActivityDic.Clear();
            MonoSingleton<LocalData>.Instance.SevenDayLoginList.ForEach(data => AddDataToDic(data));
            IsFirstBuyGet = false;
            activityDay = 0;
        }

        public override void InitEventListener()
        {
            Register("Data");

            // Wires the three paths that refresh activity state: general server messages, the
            // daily sign-up refresh, and account login or reset.
            MonoSingleton<ServerManager>.Instance.OnServerMessageEvent += OnServerMessage;
            MonoSingleton<ServerManager>.Instance.DailySignUpRefreshServer += GoRefreshActivityDaily;
            Singleton<AccountManager>.Instance.ResetEvent += HandleLoginOrRefreshEvent;
        }


        #region 服务器通信

        /// <summary>
        /// The reply arrives through OnServerMessage under the same "exchangeGift" event name and
        /// is handled by HandleChangeCode.
        /// </summary>
        public void SendChangeCode(string code)
        {
            var transData = new JsonData();
            transData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            transData["giftId"] = code;
            MonoSingleton<ServerManager>.Instance.Send("exchangeGift",transData,"exchangeGift");
        }

        public void HandleChangeCode(JsonData data)
        {
            // bool.Parse accepts only true or false text, in any letter case, and throws on
            // anything else. On success the message is shown and a Data event tells listeners the
            // exchange went through.
            var isSuccess = bool.Parse(data["isSuccess"].ToString());
            if (isSuccess)
            {
                var message = data["message"].ToString();
                MessageHelper.ShowShortMessage(new string[] {message});
                Singleton<MessageManager>.Instance.CastEvent("Data","exchangeGift");
            }
            else
            {
                var error = data["error"].ToString();
                MessageHelper.ShowShortMessage(new string[] {error});
            }
        }

        /// <summary>
        /// The two checks are independent, so each event name is matched on its own.
        /// </summary>
        private void OnServerMessage(string eventName,JsonData data)
        {
            if (eventName == "needRefreshCommonData")
            {
                GetKeyFromServer(data);
            }

            if (eventName == "exchangeGift")
            {
                HandleChangeCode(data);
            }
        }

        private void HandleLoginOrRefreshEvent(JsonData data)
        {
            GetKeyFromServer(data);

            // The explicit cast requires needRefreshSignUp to be present and hold a JSON boolean.
            // GetKeyFromServer has already run by this point.
            var refreshSignUp = (bool) data["needRefreshSignUp"];
            if (refreshSignUp)
            {
                GoRefreshActivityDaily();
            }
        }

        #endregion


        //排序
        public void SortActivityList(List<BaseActivityInfo> theList)
        {
            theList.Sort(new ActivityComparator<BaseActivityInfo>());
        }


        public void GoRefreshActivityDaily()
        {
            //活动时限
            if (ActivityDay < 8)
            {
                ActivityDay++;
            }
            Singleton<PurchaseActivityManager>.Instance.ResetDailyData();
            Save();

            // Open activity and task popups are closed so that neither keeps showing the previous
            // day's state.
            if(Singleton<MMUIManager>.Instance.IsWindowOpen("EDActivityPopup"))
                Singleton<MMUIManager>.Instance.CloseWindow("EDActivityPopup");
            //刷新活动日常任务
            if(Singleton<MMUIManager>.Instance.IsWindowOpen("EDTaskPopup"))
                Singleton<MMUIManager>.Instance.CloseWindow("EDTaskPopup");
        }

        /// <summary>
        /// After the activity grants its own reward, this broadcasts GetActivityReward and saves
        /// all three managers whatever kind of activity was passed.
        /// </summary>
        public void GetReward(BaseActivityInfo activity)
        {
            activity.GetReward();
            Singleton<MessageManager>.Instance.CastEvent("Data","GetActivityReward");
            Save();
            Singleton<PurchaseActivityManager>.Instance.Save();
            Singleton<TimeLimitedGiftManager>.Instance.Save();
        }

        /// <summary>
        /// Every login entry gets the same CurrentValue. FirstBuyActivity is rebuilt from the first
        /// FirstBuyDataList row, so that list must not be empty. Its rewards take one item per row,
        /// and the same list object is cleared and refilled each time.
        /// </summary>
        public void SetActivityValue(int value)
        {
            foreach (var info in SevenDayLogInActivityDic.Values)
            {
                info.CurrentValue = value;
            }

            FirstBuyActivity = new FirstBuyActivityInfo(MonoSingleton<LocalData>.Instance.FirstBuyDataList[0]);
            FirstBuyRewardList.Clear();
            MonoSingleton<LocalData>.Instance.FirstBuyDataList.ForEach(data => AddDataToDic(data,FirstBuyRewardList));
            FirstBuyActivity.RewardList = FirstBuyRewardList;
        }

        /// <summary>
        /// Grants each stored first-buy reward, shows them in one popup, then marks the bundle
        /// claimed and saves so the flag persists.
        /// </summary>
        public void GetFristBuyReward()
        {
            FirstBuyRewardList.ForEach(reward => RewardHelper.GetReward(reward,RewardSourceType.Activity));
            RewardHelper.ShowCommonRewardPopup(FirstBuyRewardList, 0f, 0f);
            IsFirstBuyGet = true;
            Singleton<MessageManager>.Instance.CastEvent("Data","GetFirstBuyReward");

            Save();


        }



        //跨服统一活动
        public void GetKeyFromServer(JsonData data)
        {
            if (!((IDictionary)data).Contains("activityKey"))
            {
                return;
            }

            var actKey = data["activityKey"];
            var actKeyData = actKey["activityKey"];
            serverKey = actKeyData.ToString();

            ActivityKeyList.Clear();
            

            var keys = JsonHelper.JsonToClasses<SingleActivity>(serverKey);
            for (int i = 0; i < keys.Count; i++)
            {
                ActivityInfo key = new ActivityInfo(keys[i]);
                // Out-of-time activities are skipped completely. They are not added, updated or
                // listed, but any older entry under that name stays in AllActivityDic. For
                // example, with three server activities and one expired, only two names end up in
                // ActivityKeyList.
                if (key.IsInTime)
                {
                    if (!AllActivityDic.ContainsKey(key.ButtonName))
                    {
                        AllActivityDic.Add(key.ButtonName, key);    
                    }
                    else
                    {
                        // Copies only the schedule, name and discount onto the stored object, so
                        // its progress, version and concrete subclass (for example the seeded
                        // first-buy entry) are kept.
                        ActivityInfo info = AllActivityDic[key.ButtonName];
                        info.BeginDate = key.BeginDate;
                        info.EndDate = key.EndDate;
                        info.ActivityName = key.ActivityName;
                        info.ButtonName = key.ButtonName;
                        info.DiscountValue = key.DiscountValue;
                    }

                    // A higher server version wipes the entry's progress once. Equal or lower
                    // versions leave it alone. The version is set first, so the reset's own save
                    // keeps it.
                    if (AllActivityDic[key.ButtonName].ActivityVersion < key.ActivityVersion)
                    {
                        AllActivityDic[key.ButtonName].ActivityVersion = key.ActivityVersion;
                        AllActivityDic[key.ButtonName].ResetData();
                    }
                    ActivityKeyList.Add(keys[i].ButtonName);
                }
            }
            // Runs even when no activity was in time, so reward blocks are always applied.
            SetActivityReward(data["activityKey"]);
        }

        
        //跨服的活动奖励
        public void SetActivityReward(JsonData data)
        {
            // The reward block is written back to JSON text so JsonHelper can map it into
            // ActivityRewardData objects.
            var curReward = data["activityReward"];

            var rewards = JsonHelper.JsonToClasses<ActivityRewardData>(curReward.ToJson());

            for (int i = 0; i < rewards.Count; i++)
            {
                SetRewardData(rewards[i]);
            }
        }

        /// <summary>
        /// Parses a JSON array of objects with Type, Value and an optional ID, which defaults to 0.
        /// Enum.Parse is case-sensitive and throws on unknown names, so "Honor" is renamed to match
        /// the enum's "Honour". Value is parsed as a float and truncated, so "12.9" gives an amount
        /// of 12.
        /// </summary>
        private List<CommonRewardData> DealJsonArray(string data)
        {
            var theList = new List<CommonRewardData>();

            JsonData result = JsonMapper.ToObject(data);
            for (int i = 0; i < result.Count; i++)
            {
                var cur = result[i];
                string type = cur["Type"].ToString();
                if (type == "Honor")
                {
                    type = "Honour";
                }
                float value = float.Parse(cur["Value"].ToString());
                int id = 0;
                if (((IDictionary)cur).Contains("ID"))
                {
                    id = int.Parse(cur["ID"].ToString());
                }

                if (type == "Honor")
                {
                    type = "Honour";
                }
                var reward = RewardHelper.GetCommonReward((CommonRewardType)Enum.Parse(typeof(CommonRewardType), type), id, (int)value);
                theList.Add(reward);
            }
            return theList;
        }

        /// <summary>
        /// Sends one reward block to the manager and slot named by activityType and secondId;
        /// unrecognised types are ignored. secondId must exist in the target collection.
        /// </summary>
        public void SetRewardData(ActivityRewardData data)
        {

            var rewardData = data.reward;

            var rewards = DealJsonArray(rewardData);


            switch (data.activityType)
            {
                //累计充值
                case "sumDiamond":
                    // Clear empties the old list object in place, so anything still holding it
                    // sees it empty, and the slot then points to the new list.
                    Singleton<PurchaseActivityManager>.Instance.SumUpAcitvityList[data.secondId].RewardList.Clear();
                    Singleton<PurchaseActivityManager>.Instance.SumUpAcitvityList[data.secondId].RewardList = rewards;
                    break;
                //每日累计充值
                case "dailyDiamond":
                    Singleton<PurchaseActivityManager>.Instance.DailyDiamondList[data.secondId].RewardList.Clear();
                    Singleton<PurchaseActivityManager>.Instance.DailyDiamondList[data.secondId].RewardList = rewards;
                    break;
                //累计消费
                case "totalConsume":
                    Singleton<TimeLimitedGiftManager>.Instance.AllConsumeInfo[data.secondId].RewardList.Clear();
                    Singleton<TimeLimitedGiftManager>.Instance.AllConsumeInfo[data.secondId].RewardList = rewards;
                    break;
                //累计登陆
                case "totalLogin":
                    Singleton<TimeLimitedGiftManager>.Instance.AllLoginInfo[data.secondId].RewardList.Clear();
                    Singleton<TimeLimitedGiftManager>.Instance.AllLoginInfo[data.secondId].RewardList = rewards;
                    break;
                //累计购买
                case "totalPurchase":
                    Singleton<TimeLimitedGiftManager>.Instance.AllPurchaseInfo[data.secondId].RewardList.Clear();
                    Singleton<TimeLimitedGiftManager>.Instance.AllPurchaseInfo[data.secondId].RewardList = rewards;
                    break;
                //特权礼包
                case "privilegeGift":
                    Singleton<TimeLimitedGiftManager>.Instance.AllTimeLimitedGiftDic[data.secondId].RewardList.Clear();
                    Singleton<TimeLimitedGiftManager>.Instance.AllTimeLimitedGiftDic[data.secondId].RewardList = rewards;
                    break;
                // Only the first parsed reward is used, and a PvpDamageRewardInfo entry with ID
                // equal to secondId must exist for the assignment to succeed.
                case "pvpActivity":
                    Singleton<EDTotalRankManager>.Instance.PvpDamageRewardInfo.
                        Find(t=>t.ID == data.secondId).theReward = rewards[0];
                    break;
            }

        }

        

        #region 获取需要显示的活动条目
        /// <summary>
        /// Keeps entries that are in time and not ended, then orders them by ActivityKeyList. Names
        /// missing from that list are dropped, even if their entry is active. Example: keys [B, A]
        /// with both active gives [B, A]; an active C that the server did not list is left out.
        /// </summary>
        public List<ActivityInfo> GetShowActivity()
        {
            //要显示的活动集合
            List<ActivityInfo> showList = new List<ActivityInfo>();
            foreach (var item in Singleton<EDActivityManager>.Instance.AllActivityDic)
            {
                if (!item.Value.IsEnd && item.Value.IsInTime)
                {
                    showList.Add(item.Value);
                }
            }
            //筛选后的活动集合
            List<ActivityInfo> resultList = new List<ActivityInfo>();
            foreach (var item in Singleton<EDActivityManager>.Instance.ActivityKeyList)
            {
                ActivityInfo temp = showList.Find(t => t.ButtonName == item);

                if (temp != null)
                {
                    resultList.Add(temp);
                }
            }

            return resultList;
        }
        #endregion

        #region 获得活动信息
        /// <summary>
        /// 获得活动信息
        /// </summary>
        /// <param name="btn_name">活动按钮名字</param>
        public ActivityInfo GetActivityInfo(string btn_name)
        {
            // The dictionary indexer throws KeyNotFoundException for a button name that was never
            // registered.
            return AllActivityDic[btn_name];
        }

        #endregion

        
        /// <summary>
        /// The common record goes under "SevenDayActivity" and the per-entry list under
        /// "SevenDayActivityInfo"; Load reads the same keys. The same two objects are then sent to
        /// the server.
        /// </summary>
        public void Save()
        {
            EDActivityCommonSaveData commonData = new EDActivityCommonSaveData();

            commonData.ActivityDay = ActivityDay;
            commonData.IsFirstBuyGet = IsFirstBuyGet;

            commonData.activityKey = activityKey;

            commonData.CurrentPlateTime = Singleton<PurchaseActivityManager>.Instance.CurrentPlateTime;
            commonData.SumDailyDiamond = Singleton<PurchaseActivityManager>.Instance.DailyPurchaseSumValue;
            commonData.SumDiamondTotalValue = Singleton<PurchaseActivityManager>.Instance.PurchaseActivitySumValue;
            

            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("SevenDayActivity",commonData);

            List<EDActivitySaveData> list = new List<EDActivitySaveData>();
            foreach (var data in SevenDayLogInActivityDic)
            {
                list.Add(data.Value.GetSaveData());
            }

            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("SevenDayActivityInfo", list);
            //保存服务器端
            Singleton<ServerDataManager>.Instance.SaveEDActivityData(commonData, list);
        }

        /// <summary>
        /// With no saved common record, nothing is restored, not even the entries. ActivityDay is
        /// set through the property, so SetActivityValue runs before the saved per-entry records
        /// are applied. Every saved ID must already be in SevenDayLogInActivityDic.
        /// </summary>
        public void Load()
        {
            EDActivityCommonSaveData commonData = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroData<EDActivityCommonSaveData>("SevenDayActivity");

            if (commonData != null)
            {
                ActivityDay = commonData.ActivityDay;
                IsFirstBuyGet = commonData.IsFirstBuyGet;
                activityKey = commonData.activityKey;
                Singleton<PurchaseActivityManager>.Instance.CurrentPlateTime = commonData.CurrentPlateTime;
                Singleton<PurchaseActivityManager>.Instance.DailyPurchaseSumValue = commonData.SumDailyDiamond;
                Singleton<PurchaseActivityManager>.Instance.PurchaseActivitySumValue = commonData.SumDiamondTotalValue;
                

                List<EDActivitySaveData> lists = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroDataList<EDActivitySaveData>("SevenDayActivityInfo");

                lists.ForEach(t => SevenDayLogInActivityDic[t.ID].RefreshActivity(t));
            }
        }

        /// <summary>
        /// Same restore steps as Load, but both parts come from the server reply's activityData,
        /// and each one is nested JSON text that has to be parsed again.
        /// </summary>
        public void LoadServerData(JsonData data)
        {
            JsonData commonData = data["activityData"];

            if (commonData != null)
            {
                EDActivityCommonSaveData activityData =  JsonHelper.Deserialize<EDActivityCommonSaveData>(commonData["SevenDayActivity"].ToString());

                ActivityDay = activityData.ActivityDay;
                IsFirstBuyGet = activityData.IsFirstBuyGet;
                activityKey = activityData.activityKey;
                Singleton<PurchaseActivityManager>.Instance.CurrentPlateTime = activityData.CurrentPlateTime;
                Singleton<PurchaseActivityManager>.Instance.DailyPurchaseSumValue = activityData.SumDailyDiamond;
                Singleton<PurchaseActivityManager>.Instance.PurchaseActivitySumValue = activityData.SumDiamondTotalValue;

                List<EDActivitySaveData> lists = JsonHelper.JsonToClasses<EDActivitySaveData>(commonData["SevenDayActivityInfo"].ToString());

                lists.ForEach(t => SevenDayLogInActivityDic[t.ID].RefreshActivity(t));
            }
        }


        /// <summary>
        /// The first row for an ID creates the entry, and each later row with that ID only adds its
        /// reward. For example, rows with IDs 1, 1, 2 give two entries, and entry 1 gets one extra
        /// reward.
        /// </summary>
        private void AddDataToDic(EDActivityData data)
        {
            if (SevenDayLogInActivityDic.ContainsKey(data.ID))
            {
                SevenDayLogInActivityDic[data.ID].RewardList.Add(new CommonRewardData((CommonRewardType)Enum.Parse(typeof(CommonRewardType), data.RewardType),data.RewardID,data.RewardNum));
            }
            else
            {
                SevenDayLogInActivityDic.Add(data.ID, new EDActivityInfo(data));
            }
        }

        /// <summary>
        /// Adds one reward per row with no duplicate check, which is why callers clear the target
        /// list first.
        /// </summary>
        private void AddDataToDic(EDActivityData data,List<CommonRewardData> theList)
        {
            theList.Add(new CommonRewardData((CommonRewardType)Enum.Parse(typeof(CommonRewardType), data.RewardType),data.RewardID,data.RewardNum));
        }
    }
}
