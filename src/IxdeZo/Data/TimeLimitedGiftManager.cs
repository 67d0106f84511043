/*
 * Tracks the player's progress in several time-limited events (cumulative login days, diamonds
 * spent and purchase totals, plus privilege gifts) and saves it both locally and to the server.
 * The constructor registers six activity objects with EDActivityManager, each with a reset
 * callback back into this class. The IsIn* checks later ask EDActivityManager's ActivityKeyList
 * whether those button names are live. Table rows from LocalData are folded into four ID-keyed
 * dictionaries, and the three running totals are pushed into every entry's CurrentValue whenever
 * they change or are loaded. The dictionaries must be filled before Load or LoadFromServer,
 * because saved records whose ID has no entry are dropped.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

namespace IxdeZo.Data
{
    /// <summary>
    /// The xLua attributes let Lua scripts call into this class and let its methods be patched from
    /// Lua at runtime.
    /// </summary>
    [XLua.LuaCallCSharp]
    [XLua.Hotfix]
    public class TimeLimitedGiftManager : Singleton<TimeLimitedGiftManager>
    {
        // 总登录天数
        public ObscuredInt TotalLoginDays;
        /// <summary>
        /// Running sum of diamond decreases seen while the cost activity is open; gains never lower
        /// it.
        /// </summary>
        public ObscuredInt TotalCostDiamond;
        /// <summary>
        /// Running sum of PurchaseBaseInfo.Price over purchase messages received while the purchase
        /// activity is open.
        /// </summary>
        public ObscuredInt TotalMoney;
        
        /// <summary>
        /// In this class the version fields are only zeroed, saved and loaded; nothing here
        /// compares or increments them.
        /// </summary>
        public ObscuredInt PvpAccountVersion;
        public ObscuredInt LoginVersion;
        public ObscuredInt CostDiamondVersion;
        public ObscuredInt MoneyVersion;
        public ObscuredInt PowerRankVersion;
        public ObscuredInt SumupDiamondVersion;
        public ObscuredInt DiamondPlateVersion;
        public ObscuredInt SevenDayLoginVersion;
        public ObscuredInt PrivilegeGiftVersion;
        // 所有数据
        public Dictionary<int, TimeLimitedGift> AllTimeLimitedGiftDic = new Dictionary<int, TimeLimitedGift>();
        /// <summary>
        /// Keyed by the table row ID; several table rows with one ID become a single entry whose
        /// RewardList grows, so the dictionary size is the number of distinct IDs.
        /// </summary>
        public Dictionary<int, TimeLimitedLoginInfo> AllLoginInfo = new Dictionary<int, TimeLimitedLoginInfo>();
        public Dictionary<int, TimeLimitedConsumeInfo> AllConsumeInfo = new Dictionary<int, TimeLimitedConsumeInfo>();
        public Dictionary<int, TimeLimitedPurchaseInfo> AllPurchaseInfo = new Dictionary<int, TimeLimitedPurchaseInfo>();
        /// <summary>
        /// Each activity is keyed in AllActivityDic by its button name with Dictionary.Add, which
        /// throws on a duplicate key, so each of these six names can be registered only once per
        /// run.
        /// </summary>
        public TimeLimitedGiftManager()
        {
            // 将特供礼包添加到ActivityDic里
            PrivilegeGiftInfo giftData = new PrivilegeGiftInfo();
            giftData.ButtonName = "btn_priGift";
            giftData.ResetDataCallBack = ResetPrivilegeGift;
            // The ButtonName strings used here are the same keys the IsIn* properties look for in
            // ActivityKeyList, so renaming one side breaks the open check.
            Singleton<EDActivityManager>.Instance.AllActivityDic.Add(giftData.ButtonName, giftData);

            TimeLimitedLoginActivity loginData = new TimeLimitedLoginActivity();
            loginData.ButtonName = "btn_totalLogin";
            loginData.ResetDataCallBack = ResetLogin;
            Singleton<EDActivityManager>.Instance.AllActivityDic.Add(loginData.ButtonName, loginData);

            TimeLimitedCostActivity costData = new TimeLimitedCostActivity();
            costData.ButtonName = "btn_totalCost";
            costData.ResetDataCallBack = ResetDiamondCost;
            Singleton<EDActivityManager>.Instance.AllActivityDic.Add(costData.ButtonName, costData);

            TimeLimitedPurchaseActivity purchaseData = new TimeLimitedPurchaseActivity();
            purchaseData.ButtonName = "btn_purchaseBack";
            purchaseData.ResetDataCallBack = ResetMoneyUse;
            Singleton<EDActivityManager>.Instance.AllActivityDic.Add(purchaseData.ButtonName, purchaseData);


            TimeLimitedPvpAccoutActivity pvpAccoutData = new TimeLimitedPvpAccoutActivity();
            pvpAccoutData.ButtonName = "btn_pvpAccount";
            pvpAccoutData.ResetDataCallBack = ResetPvpAccount;
            Singleton<EDActivityManager>.Instance.AllActivityDic.Add(pvpAccoutData.ButtonName, pvpAccoutData);


            PowerRankAcitvity powerRankData = new PowerRankAcitvity();
            powerRankData.ButtonName = "btn_powerRank";
            powerRankData.ResetDataCallBack = ResetPowerRank;
            Singleton<EDActivityManager>.Instance.AllActivityDic.Add(powerRankData.ButtonName, powerRankData);
        }


        /// <summary>
        /// Subscribes EventHandler to messages of the given type; InitEventListener uses "Data".
        /// </summary>
        public void Register(string type)
        {
            MessageManager.Instance.AddListener(EventHandler, type);
        }

        public void Obsolete()
        {
        }


        /// <summary>
        /// Handles two message families: diamond balance changes feed the cost total and purchase
        /// messages feed the money total. Each is counted only while its activity is open, so
        /// changes made outside the window are lost rather than deferred.
        /// </summary>
        public void EventHandler(string key, Hashtable hash)
        {
            if (key == "Diamond" && IsInTotalCost)
            {
                // Both values go through ToString and int.Parse, so a missing key or a non-numeric
                // value throws here.
                int oldValue = int.Parse(hash["oldValue"].ToString());
                int newValue = int.Parse(hash["newValue"].ToString());

                // Only decreases count as spending. For example oldValue 500 and newValue 320 adds
                // 180; a rise from 320 to 500 adds nothing, yet Save and the broadcast below still
                // run.
                if (oldValue > newValue)
                {
                    TotalCostDiamond = TotalCostDiamond + (oldValue - newValue);
                }

                Save();
                SetTotalCostValue(TotalCostDiamond);
            }
            // hash["newValue"] must be a PurchaseBaseInfo, or the cast throws. Its Price is added
            // only while the total-purchase event is on.
            if ((key == "purchaseMonthCard" || key == "purchaseUltraCard" || key == "purchaseDiamond") && IsInTotalPurchase)
            {
                PurchaseBaseInfo newValue = (PurchaseBaseInfo)hash["newValue"];
                TotalMoney = TotalMoney + newValue.Price;
                Save();
                SetTotalMoneyValue(TotalMoney);
            }
        }

        // 是不是在累计充值的活动期间
        public bool IsInTotalPurchase
        {
            get
            {
                // True when the purchase activity's button key is present in EDActivityManager's
                // current key list.
                return Singleton<EDActivityManager>.Instance.ActivityKeyList.Contains("btn_purchaseBack");
            }
        }
        public bool IsInTotalCost
        {
            get
            {
                // Same check for the diamond cost activity; EventHandler consults it before
                // counting any decrease.
                return Singleton<EDActivityManager>.Instance.ActivityKeyList.Contains("btn_totalCost");
            }
        }
        // 是不是在累计登录的活动期间
        public bool IsInTotalLogin
        {
            get
            {
                return Singleton<EDActivityManager>.Instance.ActivityKeyList.Contains("btn_totalLogin");
            }
        }

        /// <summary>
        /// Same check for the PVP activity; nothing else in this class reads it.
        /// </summary>
        public bool IsInTotalPvpAccount
        {
            get
            {
                return Singleton<EDActivityManager>.Instance.ActivityKeyList.Contains("btn_pvpAccount");
            }
        }

        /// <summary>
        /// Returns true at the first login entry that is completed but not yet received; an empty
        /// dictionary gives false.
        /// </summary>
        public bool HasNewTotalLogin
        {
            get
            {
                foreach (KeyValuePair<int,TimeLimitedLoginInfo> keyValuePair in AllLoginInfo)
                {
                    if (keyValuePair.Value.IsCompleted && keyValuePair.Value.IsReceived == false)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Same scan over purchase entries: true at the first completed, unreceived one.
        /// </summary>
        public bool HasNewTotalPurchase
        {
            get
            {
                foreach (KeyValuePair<int,TimeLimitedPurchaseInfo> keyValuePair in AllPurchaseInfo)
                {
                    if (keyValuePair.Value.IsCompleted && keyValuePair.Value.IsReceived == false)
                    {
                        return true;
                    }
                }
                return false;
            }
        }


        /// <summary>
        /// Same scan over consume entries.
        /// </summary>
        public bool HasNewTotalConsume
        {
            get
            {
                foreach (KeyValuePair<int,TimeLimitedConsumeInfo> keyValuePair in AllConsumeInfo)
                {
                    if (keyValuePair.Value.IsCompleted && keyValuePair.Value.IsReceived == false)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Prepares a fresh account: totals and all nine versions go to zero and the four
        /// dictionaries are rebuilt from the LocalData tables.
        /// </summary>
        public override void InitNewHeroData()
        {
            InitLocalData();
            
            TotalLoginDays = 0;
            TotalCostDiamond = 0;
            TotalMoney = 0;

            // The dictionaries are cleared and refilled even though InitLocalData has just done
            // the same, so the end state is one entry per distinct ID either way.
            AllTimeLimitedGiftDic.Clear();
            AllLoginInfo.Clear();
            AllConsumeInfo.Clear();
            AllPurchaseInfo.Clear();

            PvpAccountVersion = 0;
            LoginVersion = 0;
            CostDiamondVersion = 0;
            MoneyVersion = 0;
            PowerRankVersion = 0;
            SumupDiamondVersion = 0;
            DiamondPlateVersion = 0;
            SevenDayLoginVersion = 0;
            PrivilegeGiftVersion = 0;
            
            
            // 每次创建新账号刷新活动数据

            MonoSingleton<LocalData>.Instance.PrivilegeGiftList.ForEach(t => AddDataToDic(t , AllTimeLimitedGiftDic));
            MonoSingleton<LocalData>.Instance.TimeLimitedLoginData.ForEach(t => AddDataToDic(t , AllLoginInfo));
            MonoSingleton<LocalData>.Instance.TimeLimitedSumData.ForEach(t => AddDataToDic(t , AllConsumeInfo));
            MonoSingleton<LocalData>.Instance.TimeLimitedPurchaseData.ForEach(t => AddDataToDic(t , AllPurchaseInfo));
        }


        /// <summary>
        /// Wires the manager to its inputs: in-game "Data" messages, the account reset event, the
        /// server message event and the server daily sign-up refresh.
        /// </summary>
        public override void InitEventListener(){
            Register("Data");
            Singleton<AccountManager>.Instance.ResetEvent += HandleTimeRelateEvent;
            MonoSingleton<ServerManager>.Instance.OnServerMessageEvent += HandleOnServerMessageEvent;
            MonoSingleton<ServerManager>.Instance.DailySignUpRefreshServer += GoRefreshHandleTimeDaily;
        }
        
        private void HandleOnServerMessageEvent(string eventName , JsonData data)
        {}

        
        /// <summary>
        /// Counts a login day only when the reset payload's needRefreshSignUp flag is true and the
        /// login activity is open. For example TotalLoginDays 3 becomes 4, every login entry's
        /// CurrentValue becomes 4, and then the state is saved.
        /// </summary>
        private void HandleTimeRelateEvent(JsonData data)
        {
            // The flag is read with an explicit cast from the JSON node, so the payload must carry
            // this key as a boolean.
            bool needSignUpRefresh = (bool)data["needRefreshSignUp"];
            if (needSignUpRefresh && IsInTotalLogin)
            {
                TotalLoginDays++;
                SetLoginDaysValue(TotalLoginDays);
                Save();
            }
        }
        
        /// <summary>
        /// Same increment as HandleTimeRelateEvent but with no flag to check; only the login
        /// activity window gates it.
        /// </summary>
        private void GoRefreshHandleTimeDaily()
        {
            if (IsInTotalLogin)
            {
                TotalLoginDays++;
                SetLoginDaysValue(TotalLoginDays);
                Save();
            }
        }

        /// <summary>
        /// Rebuilds the four dictionaries from the current LocalData tables, discarding any
        /// progress held in the old entries. Call it before Load so saved records have entries to
        /// attach to.
        /// </summary>
        public override void InitLocalData()
        {
            AllTimeLimitedGiftDic.Clear();
            AllLoginInfo.Clear();
            AllConsumeInfo.Clear();
            AllPurchaseInfo.Clear();
            
            // 每次创建新账号刷新活动数据
            MonoSingleton<LocalData>.Instance.PrivilegeGiftList.ForEach(t => AddDataToDic(t , AllTimeLimitedGiftDic));
            MonoSingleton<LocalData>.Instance.TimeLimitedLoginData.ForEach(t => AddDataToDic(t , AllLoginInfo));
            // Rows that share an ID are merged into one entry, as in InitNewHeroData.
            MonoSingleton<LocalData>.Instance.TimeLimitedSumData.ForEach(t => AddDataToDic(t , AllConsumeInfo));
            MonoSingleton<LocalData>.Instance.TimeLimitedPurchaseData.ForEach(t => AddDataToDic(t , AllPurchaseInfo));
        }


        // 重置礼包数据
        public void ResetPrivilegeGift()
        {
            foreach (var data in AllTimeLimitedGiftDic)
            {
                data.Value.Reset();
            }
            Save();
        }

        // 重置PVP数据
        public void ResetPvpAccount()
        {
            Save();
        }


        // 重置登录数据
        public void ResetLogin()
        {
            TotalLoginDays = 0;
            foreach (var data in AllLoginInfo)
            {
                data.Value.Reset();
            }

            SetLoginDaysValue(TotalLoginDays);
            Save();
        }


        /// <summary>
        /// Consume entries are cleared with ResetCost rather than Reset; the total returns to 0 and
        /// is broadcast to every entry.
        /// </summary>
        public void ResetDiamondCost()
        {
            TotalCostDiamond = 0;
            foreach (var data in AllConsumeInfo)
            {
                data.Value.ResetCost();
            }
            SetTotalCostValue(TotalCostDiamond);
            Save();
        }


        /// <summary>
        /// Clears the money total and every purchase entry, then broadcasts 0 before saving.
        /// </summary>
        public void ResetMoneyUse()
        {
            TotalMoney = 0;
            foreach (var data in AllPurchaseInfo)
            {
                data.Value.Reset();
            }
            SetTotalMoneyValue(TotalMoney);
            Save();
        }

        /// <summary>
        /// Power rank data lives in EDTotalRankManager, so this reset and save run there and
        /// nothing in this class's save changes.
        /// </summary>
        public void ResetPowerRank()
        {
            Singleton<EDTotalRankManager>.Instance.ResetPowerRankData();
            Singleton<EDTotalRankManager>.Instance.Save();
        }
        
        
        // 登录时需要做的操作
        public void SetLoginDaysValue(int value)
        {
            foreach (var data in AllLoginInfo)
            {
                data.Value.CurrentValue = value;
            }
        }

        // 购买时需要做的操作
        public void SetTotalMoneyValue(int value)
        {
            foreach (var data in AllPurchaseInfo)
            {
                data.Value.CurrentValue = value;
            }
        }

        // 消耗时需要做的操作
        public void SetTotalCostValue(int value)
        {
            foreach (var data in AllConsumeInfo)
            {
                data.Value.CurrentValue = value;
            }
        }

        // 保存活动数据
        public void Save()
        {
            // 增加公共数据
            CommonTimeLimitedSaveClass commonData = new CommonTimeLimitedSaveClass();
            commonData.PrivilegeGiftVersion = PrivilegeGiftVersion;
            commonData.LoginVersion = LoginVersion;
            commonData.MoneyVersion = MoneyVersion;
            commonData.CostDiamondVersion = CostDiamondVersion;
            commonData.PvpAccountVersion = PvpAccountVersion;

            commonData.TotalLoginDays = TotalLoginDays;
            commonData.TotalCostDiamond = TotalCostDiamond;
            commonData.TotalMoney = TotalMoney;
            
            commonData.PowerRankVersion = PowerRankVersion;
            commonData.SumupDiamondVersion = SumupDiamondVersion;
            commonData.DiamondPlateVersion = DiamondPlateVersion;
            commonData.SevenDayLoginVersion = SevenDayLoginVersion;

            // All nine version fields and the three totals go into this single record.
            LocalSaveDataManager.Instance.SaveHeroData("CommonTimeLimitedActivity",commonData);
            
            // 增加特供礼包数据
            
            List<TimeLimitedGiftSaveData> giftDataList = new List<TimeLimitedGiftSaveData>();
            foreach (var gift in AllTimeLimitedGiftDic)
            {
                giftDataList.Add(gift.Value.GetSaveData());
            }
            LocalSaveDataManager.Instance.SaveHeroData("PrivilegeGift",giftDataList);
            
            
            
            
            // 增加登录数据
            
            List<EDActivitySaveData> loginDataList = new List<EDActivitySaveData>();
            foreach (var login in AllLoginInfo)
            {
                loginDataList.Add(login.Value.GetSaveData());
            }
            LocalSaveDataManager.Instance.SaveHeroData("TotalLogin",loginDataList);
            
            // 增加消费数据
            
            List<EDActivitySaveData> consumeDataList = new List<EDActivitySaveData>();
            foreach (var consume in AllConsumeInfo)
            {
                consumeDataList.Add(consume.Value.GetSaveData());
            }
            LocalSaveDataManager.Instance.SaveHeroData("TotalConsume" , consumeDataList);
            
            // 增加购买数据
            List<EDActivitySaveData> purchaseDataList = new List<EDActivitySaveData>();
            foreach (var purchase in AllPurchaseInfo)
            {
                purchaseDataList.Add(purchase.Value.GetSaveData());
            }
            LocalSaveDataManager.Instance.SaveHeroData("TotalPurchase" ,purchaseDataList);
            // The server copy receives exactly the objects just written locally, so both stores
            // hold the same snapshot.
            Singleton<ServerDataManager>.Instance.SaveTimeLimitedGiftData(commonData , giftDataList , loginDataList , consumeDataList , purchaseDataList);
        }


        // 读取活动数据
        public void Load()
        {
            CommonTimeLimitedSaveClass commonData = LocalSaveDataManager.Instance.LoadHeroData<CommonTimeLimitedSaveClass>("CommonTimeLimitedActivity");
            if (commonData != null)
            {
                PrivilegeGiftVersion = commonData.PrivilegeGiftVersion;
                LoginVersion = commonData.LoginVersion;
                MoneyVersion = commonData.MoneyVersion;
                CostDiamondVersion = commonData.CostDiamondVersion;
                PvpAccountVersion = commonData.PvpAccountVersion;

                TotalLoginDays = commonData.TotalLoginDays;
                TotalCostDiamond = commonData.TotalCostDiamond;
                TotalMoney = commonData.TotalMoney;
                
                PowerRankVersion = commonData.PowerRankVersion;
                SumupDiamondVersion = commonData.SumupDiamondVersion;
                DiamondPlateVersion = commonData.DiamondPlateVersion;
                SevenDayLoginVersion = commonData.SevenDayLoginVersion;
            }
            
            // 更新特供礼包数据
            List<TimeLimitedGiftSaveData> giftList = LocalSaveDataManager.Instance.LoadHeroDataList<TimeLimitedGiftSaveData>("PrivilegeGift");
            if (giftList != null)
            {
                foreach (var giftData in giftList)
                {
                    if (AllTimeLimitedGiftDic.ContainsKey(giftData.ID))
                    {
                        AllTimeLimitedGiftDic[giftData.ID].RefreshSaveData(giftData);
                    }
                }
            }
            
            // 更新登录数据
            List<EDActivitySaveData> loginDatas = LocalSaveDataManager.Instance.LoadHeroDataList<EDActivitySaveData>("TotalLogin");
            if (loginDatas != null)
            {
                foreach (var loginData in loginDatas)
                {
                    if (AllLoginInfo.ContainsKey(loginData.ID))
                    {
                        AllLoginInfo[loginData.ID].RefreshActivity(loginData);
                    }
                }
            }
            
            // 更新消费数据
            List<EDActivitySaveData> spendDatas = LocalSaveDataManager.Instance.LoadHeroDataList<EDActivitySaveData>("TotalConsume");
            if (spendDatas != null)
            {
                foreach (var spendData in spendDatas)
                {
                    if (AllConsumeInfo.ContainsKey(spendData.ID))
                    {
                        AllConsumeInfo[spendData.ID].RefreshActivity(spendData);
                    }
                }
            }
            
            // 更新购买数据
            List<EDActivitySaveData> purchaseDatas = LocalSaveDataManager.Instance.LoadHeroDataList<EDActivitySaveData>("TotalPurchase");
            if (purchaseDatas != null)
            {
                foreach (var purchaseData in purchaseDatas)
                {
                    if (AllPurchaseInfo.ContainsKey(purchaseData.ID))
                    {
                        AllPurchaseInfo[purchaseData.ID].RefreshActivity(purchaseData);
                    }
                }
            }

            // The totals are broadcast after the per-entry refresh, so they are applied last and
            // every entry ends with the restored total as its CurrentValue.
            SetLoginDaysValue(TotalLoginDays);
            SetTotalCostValue(TotalCostDiamond);
            SetTotalMoneyValue(TotalMoney);
        }
        
        /// <summary>
        /// Mirrors Load but reads every record from the "timeLimitedGift" node of the server reply;
        /// each sub-key holds serialized JSON that is deserialized here. When that node is null
        /// nothing changes.
        /// </summary>
        public void LoadFromServer(JsonData data)
        {
            JsonData loadData = data["timeLimitedGift"];
            if (loadData != null)
            {
                // Unlike Load, the common record here has no null check before its fields are
                // copied.
                var commonData = JsonHelper.Deserialize < CommonTimeLimitedSaveClass>(loadData["CommonTimeLimitedActivity"].ToString());
                PrivilegeGiftVersion = commonData.PrivilegeGiftVersion;
                LoginVersion = commonData.LoginVersion;
                MoneyVersion = commonData.MoneyVersion;
                CostDiamondVersion = commonData.CostDiamondVersion;
                PvpAccountVersion = commonData.PvpAccountVersion;

                TotalLoginDays = commonData.TotalLoginDays;
                TotalCostDiamond = commonData.TotalCostDiamond;
                TotalMoney = commonData.TotalMoney;
                
                PowerRankVersion = commonData.PowerRankVersion;
                SumupDiamondVersion = commonData.SumupDiamondVersion;
                DiamondPlateVersion = commonData.DiamondPlateVersion;
                SevenDayLoginVersion = commonData.SevenDayLoginVersion;
                
                List<TimeLimitedGiftSaveData> giftList = JsonHelper.JsonToClasses<TimeLimitedGiftSaveData>(loadData["PrivilegeGift"].ToString());
                if (giftList != null)
                {
                    foreach (var giftData in giftList)
                    {
                        if (AllTimeLimitedGiftDic.ContainsKey(giftData.ID))
                        {
                            AllTimeLimitedGiftDic[giftData.ID].RefreshSaveData(giftData);
                        }
                    }
                }
            
                // 更新登录数据
                List<EDActivitySaveData> loginDatas = JsonHelper.JsonToClasses<EDActivitySaveData>(loadData["TotalLogin"].ToString());
                if (loginDatas != null)
                {
                    foreach (var loginData in loginDatas)
                    {
                        if (AllLoginInfo.ContainsKey(loginData.ID))
                        {
                            AllLoginInfo[loginData.ID].RefreshActivity(loginData);
                        }
                    }
                }
            
                // 更新消费数据
                List<EDActivitySaveData> spendDatas = JsonHelper.JsonToClasses<EDActivitySaveData>(loadData["TotalConsume"].ToString());
                if (spendDatas != null)
                {
                    foreach (var spendData in spendDatas)
                    {
                        if (AllConsumeInfo.ContainsKey(spendData.ID))
                        {
                            AllConsumeInfo[spendData.ID].RefreshActivity(spendData);
                        }
                    }
                }
            
                // 更新购买数据
                List<EDActivitySaveData> purchaseDatas = JsonHelper.JsonToClasses <EDActivitySaveData>(loadData["TotalPurchase"].ToString());
                if (purchaseDatas != null)
                {
                    foreach (var purchaseData in purchaseDatas)
                    {
                        if (AllPurchaseInfo.ContainsKey(purchaseData.ID))
                        {
                            AllPurchaseInfo[purchaseData.ID].RefreshActivity(purchaseData);
                        }
                    }
                }

                // As in Load, the totals are pushed into the entries after they have been
                // refreshed.
                SetLoginDaysValue(TotalLoginDays);
                SetTotalCostValue(TotalCostDiamond);
                SetTotalMoneyValue(TotalMoney);
            }
        }
        
        /// <summary>
        /// Folds one table row into the dictionary. The first row for an ID builds the entry from
        /// the row, and each later row with that ID adds one CommonRewardData. For example rows
        /// with IDs 3, 3 and 5 give two entries, and entry 3 gets one extra reward.
        /// </summary>
        private void AddDataToDic(TimeLimitedGiftData data , Dictionary<int ,TimeLimitedGift> theDic)
        {
            if (theDic.ContainsKey(data.ID))
            {
                // Enum.Parse needs RewardType to name a CommonRewardType member, or it throws
                // ArgumentException and the rebuild stops partway.
                theDic[data.ID].RewardList.Add(new CommonRewardData((CommonRewardType)Enum.Parse(typeof(CommonRewardType) , data.RewardType) , data.RewardID , data.RewardNum));
            }
            else
            {
                theDic.Add(data.ID , new TimeLimitedGift(data));
            }
        }
        
        /// <summary>
        /// Same merge rule for login rows, building TimeLimitedLoginInfo entries.
        /// </summary>
        private void AddDataToDic(EDActivityData data , Dictionary<int ,TimeLimitedLoginInfo> theDic)
        {
            if (theDic.ContainsKey(data.ID))
            {
                theDic[data.ID].RewardList.Add(new CommonRewardData((CommonRewardType)Enum.Parse(typeof(CommonRewardType) , data.RewardType) , data.RewardID , data.RewardNum));
            }
            else
            {
                theDic.Add(data.ID , new TimeLimitedLoginInfo(data));
            }
        }
        
        /// <summary>
        /// Same merge rule for consume rows, building TimeLimitedConsumeInfo entries.
        /// </summary>
        private void AddDataToDic(EDActivityData data , Dictionary<int ,TimeLimitedConsumeInfo> theDic)
        {
            if (theDic.ContainsKey(data.ID))
            {
                theDic[data.ID].RewardList.Add(new CommonRewardData((CommonRewardType)Enum.Parse(typeof(CommonRewardType) , data.RewardType) , data.RewardID , data.RewardNum));
            }
            else
            {
                theDic.Add(data.ID , new TimeLimitedConsumeInfo(data));
            }
        }
        
        /// <summary>
        /// Same merge rule for purchase rows, building TimeLimitedPurchaseInfo entries.
        /// </summary>
        private void AddDataToDic(EDActivityData data , Dictionary<int ,TimeLimitedPurchaseInfo> theDic)
        {
            if (theDic.ContainsKey(data.ID))
            {
                theDic[data.ID].RewardList.Add(new CommonRewardData((CommonRewardType)Enum.Parse(typeof(CommonRewardType) , data.RewardType) , data.RewardID , data.RewardNum));
            }
            else
            {
                theDic.Add(data.ID , new TimeLimitedPurchaseInfo(data));
            }
        }
    }
}
