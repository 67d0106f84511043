/*
 * Tracks diamond-purchase activities for the current hero: a running purchase total, a daily
 * total, a diamond plate offer priced by how many times it has been used, and a seven-day
 * activity. InitLocalData or InitNewHeroData builds the activity dictionaries from LocalData
 * config rows. Load or LoadServerData then applies saved progress to those entries by ID. Purchase
 * messages reach EventHandler, which adds the item price to both totals while the btn_sumDiamond
 * entrance is active, copies the totals onto every activity entry and saves. CurrentPlateTime
 * counts plate uses and sets the cost, reward list and remaining uses, while Save and
 * SaveSevenDayData write state locally and to the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using LitJson;
using FensaVel;
using CodeStage.AntiCheat.ObscuredTypes;

namespace IxdeZo.Data
{
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public class PurchaseActivityManager : Singleton<PurchaseActivityManager>
    {
        /// <summary>
        /// 当前累计充值钻石的数量
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ObscuredInt _PurchaseActivitySumValue;

        /// <summary>
        /// 累计充值钻石的当前活动
        /// </summary>
        public Dictionary<int, PurchaseActivityInfo> SumUpAcitvityList;

        /// <summary>
        /// Diamonds purchased since the last ResetDailyData; EventHandler adds to it together with
        /// the running total.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ObscuredInt _DailyPurchaseSumValue;

        /// <summary>
        /// Daily activity entries keyed by config ID, built from dailyDiamondDataList; each entry's
        /// CurrentValue is set from DailyPurchaseSumValue.
        /// </summary>
        public Dictionary<int, DailyDiamondActivityInfo> DailyDiamondList;

        /// <summary>
        /// 每个礼包的可不礼包列表
        /// </summary>
        public Dictionary<int, List<PlateRewardInfo>> AllRewardInfoDic;

        /// <summary>
        /// Seven-day activity entries keyed by config ID; they are saved apart from the others,
        /// through SaveSevenDayData.
        /// </summary>
        public Dictionary<int, SevenDayDiamondActivityInfo> AllSevenDayDic;

        /// <summary>
        /// Registers the two activity entrances with EDActivityManager under their button names,
        /// with reset callbacks that clear this manager's state. Dictionary.Add throws on an
        /// existing key, so this registration can succeed only once per AllActivityDic.
        /// </summary>
        public PurchaseActivityManager()
        {
            SumUpAcitvityList = new Dictionary<int, PurchaseActivityInfo>();
            DailyDiamondList = new Dictionary<int, DailyDiamondActivityInfo>();
            AllRewardInfoDic = new Dictionary<int, List<PlateRewardInfo>>();
            AllSevenDayDic = new Dictionary<int, SevenDayDiamondActivityInfo>();

            SumUpDiamondInfo sumUpDiamondInfo = new SumUpDiamondInfo();
            sumUpDiamondInfo.ButtonName = "btn_sumDiamond";
            sumUpDiamondInfo.ResetDataCallBack = ResetSumUpDiamond;
            EDActivityManager.Instance.AllActivityDic.Add(sumUpDiamondInfo.ButtonName, sumUpDiamondInfo);

            DiamondPlateInfo diamondPlateInfo = new DiamondPlateInfo();
            diamondPlateInfo.ButtonName = "btn_privilegePlate";
            diamondPlateInfo.ResetDataCallBack = ResetDiamondPlate;
            EDActivityManager.Instance.AllActivityDic.Add(diamondPlateInfo.ButtonName, diamondPlateInfo);
        }

        /// <summary>
        /// Subscribes EventHandler to messages of the given type; InitEventListener passes "Data".
        /// </summary>
        public void Register(string type)
        {
            MessageManager.Instance.AddListener(EventHandler, type);
        }

        public void Obsolete()
        {
        }

        /// <summary>
        /// Handles purchase messages, where hash["newValue"] must hold a PurchaseBaseInfo. Its
        /// Price is added to both totals only while IsInSumUpDiamond; the totals are then pushed to
        /// every entry and saved. Example: totals 100 and 30 with Price 60 become 160 on every
        /// sum-up entry and 90 on every daily entry.
        /// </summary>
        public void EventHandler(string key, Hashtable hash)
        {
            if (key == "purchaseMonthCard" || key == "purchaseUltraCard" || key == "purchaseDiamond")
            {
                var temp = (PurchaseBaseInfo)hash["newValue"];
                if (IsInSumUpDiamond)
                {
                    PurchaseActivitySumValue = PurchaseActivitySumValue + temp.Price;
                    DailyPurchaseSumValue = DailyPurchaseSumValue + temp.Price;
                }

                EDActivityManager.Instance.Save();
            }

            if (key == "purchaseDiamond"||key == "purchaseMonthCard" || key == "purchaseUltraCard")
            {
                SetSumUpValue(PurchaseActivitySumValue);
                SetDailySumUpValue(DailyPurchaseSumValue);
                EDActivityManager.Instance.Save();
            }
        }

        /// <summary>
        /// True when any sum-up entry is completed but its reward is not yet taken; false when the
        /// dictionary is empty.
        /// </summary>
        public bool HasNewSumUp
        {
            get
            {
                foreach (var item in SumUpAcitvityList.Values)
                {
                    if (item.IsCompleted && !item.IsReceived)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        
        /// <summary>
        /// 炫钻入口是否开启
        /// </summary>
        public bool IsInSumUpDiamond
        {
            get
            {
                return EDActivityManager.Instance.ActivityKeyList.Contains("btn_sumDiamond");
            }
        }

        /// <summary>
        /// Same check as HasNewSumUp, over the daily entries.
        /// </summary>
        public bool HasNewDailyDiamond
        {
            get
            {
                foreach (var item in DailyDiamondList.Values)
                {
                    if (item.IsCompleted && !item.IsReceived)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// True when uses remain and the hero's diamonds cover the next cost. Example: MaxTimes 5,
        /// CurrentPlateTime 2, CurrentCost 40 and 50 diamonds gives true.
        /// </summary>
        public bool HasNewPrivilegePlate
        {
            get
            {
                if (LeftTime > 0 && User.Me.CurHero.Diamond >= CurrentCost)
                {
                    return true;
                }

                return false;
            }
        }
        
        /// <summary>
        /// 获取购买钻石的总额
        /// </summary>
        public ObscuredInt PurchaseActivitySumValue
        {
            get { return _PurchaseActivitySumValue; }
            set
            {
                _PurchaseActivitySumValue = value;
            }
        }

        public ObscuredInt DailyPurchaseSumValue
        {
            get { return _DailyPurchaseSumValue; }
            set
            {
                _DailyPurchaseSumValue = value;
            }
        }

        public override void InitEventListener()
        {
            Register("Data");
        }

        /// <summary>
        /// The number of allowed plate uses comes from the current privilege level.
        /// </summary>
        public ObscuredInt MaxTimes
        {
            get { return Singleton<PrivilegeManager>.Instance.Privilege.DiamondPlateTime; }
        }

        /// <summary>
        /// Remaining uses; this goes below zero when CurrentPlateTime exceeds MaxTimes, and
        /// HasNewPrivilegePlate then treats it as none left.
        /// </summary>
        public ObscuredInt LeftTime
        {
            get { return MaxTimes - CurrentPlateTime; }
        }

        /// <summary>
        /// Scans privilege rows in list order and returns the ID of the first row whose
        /// DiamondPlateTime exceeds CurrentPlateTime. Example: times 2, 4 and 6 with
        /// CurrentPlateTime 3 return the second row's ID. When no row qualifies it returns the last
        /// row's ID, and 0 for an empty list.
        /// </summary>
        public ObscuredInt NextAvailablePrivilege
        {
            get
            {
                int id = 0;
                foreach (var item in LocalData.Instance.PrivilegeDataList)
                {
                    id = item.ID;
                    if (item.DiamondPlateTime - CurrentPlateTime > 0)
                    {
                        break;
                    }
                }

                return id;
            }
        }

        /// <summary>
        /// Cost of the next use, taken from the config row whose GetTime equals CurrentPlateTime +
        /// 1. Example: CurrentPlateTime 3 looks up GetTime 4; when no row matches, the cost of the
        /// GetTime 8 row is used.
        /// </summary>
        public ObscuredInt CurrentCost
        {
            get
            {
                PrivilegeDiamondData diamondData = LocalData.Instance.diamondPlateList.Find(t => t.GetTime == CurrentPlateTime + 1);
                if (diamondData == null)
                {
                    return LocalData.Instance.diamondPlateList.Find(t => t.GetTime == 8).DiamondCost;
                }

                return diamondData.DiamondCost;
            }
        }

        /// <summary>
        /// Plate uses so far; ResetDiamondPlate and InitNewHeroData set it to zero.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ObscuredInt _CurrentPlateTime;
        public ObscuredInt CurrentPlateTime
        {
            get { return _CurrentPlateTime; }
            set
            {
                _CurrentPlateTime = value;
            }
        }

        /// <summary>
        /// Rewards for the next use, keyed like CurrentCost but capped at 8: CurrentPlateTime 2
        /// reads key 3, and 10 reads key 8. The key must exist in AllRewardInfoDic, so
        /// InitLocalData must have run first.
        /// </summary>
        public List<PlateRewardInfo> CurrentRewardInfoList
        {
            get
            {
                int listKey = 1;

                listKey = CurrentPlateTime + 1;
                if (CurrentPlateTime > 7)
                {
                    listKey = 8;
                }

                return AllRewardInfoDic[listKey];
            }
        }

        /// <summary>
        /// 重置额度不足特惠
        /// </summary>
        public void ResetDiamondPlate()
        {
            CurrentPlateTime = 0;
            EDActivityManager.Instance.Save();
        }

        /// <summary>
        /// 游戏开始初始化
        /// </summary>
        public override void InitLocalData()
        {
            // Rebuilds every dictionary from config; Load or LoadServerData applies saved progress
            // afterwards.
            SumUpAcitvityList.Clear();
            LocalData.Instance.SumupDataList.ForEach(t =>
            {
                AddDataToDic(t, SumUpAcitvityList);
            });

            DailyDiamondList.Clear();
            LocalData.Instance.dailyDiamondDataList.ForEach(t =>
            {
                AddDataToDic(t, DailyDiamondList);
            });

            AllRewardInfoDic.Clear();
            LocalData.Instance.diamondPlateList.ForEach(t =>
            {
                AddDataToDic(t);
            });

            AllSevenDayDic.Clear();
            LocalData.Instance.SevenDayDiamondActivityList.ForEach(t => 
            {
                AddDataToDic(t);
            });
        }

        /// <summary>
        /// 开新号初始化
        /// </summary>
        public override void InitNewHeroData()
        {
            // For a new hero, zeroes the counters and rebuilds the entries from config;
            // AllRewardInfoDic is kept as InitLocalData built it.
            CurrentPlateTime = 0;
            PurchaseActivitySumValue = 0;
            DailyPurchaseSumValue = 0;

            SumUpAcitvityList.Clear();
            LocalData.Instance.SumupDataList.ForEach(t =>
            {
                AddDataToDic(t, SumUpAcitvityList);
            });

            DailyDiamondList.Clear();
            LocalData.Instance.dailyDiamondDataList.ForEach(t =>
            {
                AddDataToDic(t, DailyDiamondList);
            });

            AllSevenDayDic.Clear();
            LocalData.Instance.SevenDayDiamondActivityList.ForEach(t =>
            {
                AddDataToDic(t);
            });
        }

        /// <summary>
        /// Starts a new daily cycle by replacing every daily entry with a new one built from
        /// config, then persists the result through Save.
        /// </summary>
        public void ResetDailyData()
        {
            DailyPurchaseSumValue = 0;
            DailyDiamondList.Clear();
            LocalData.Instance.dailyDiamondDataList.ForEach(t =>
            {
                AddDataToDic(t, DailyDiamondList);
            });

            Save();
        }

        /// <summary>
        /// Reset callback for the btn_sumDiamond entrance: zeroes the total, rebuilds the entries
        /// from config, and saves both this data and EDActivityManager's.
        /// </summary>
        public void ResetSumUpDiamond()
        {
            PurchaseActivitySumValue = 0;
            SumUpAcitvityList.Clear();
            LocalData.Instance.SumupDataList.ForEach(t =>
            {
                AddDataToDic(t, SumUpAcitvityList);
            });

            Save();
            EDActivityManager.Instance.Save();
        }

        /// <summary>
        /// 添加数据至当前列表
        /// </summary>
        void AddDataToDic(EDActivityData data, Dictionary<int, PurchaseActivityInfo> theDic)
        {
            // Config rows that share an ID merge into one entry: the first row creates it and
            // later rows append their reward. RewardType is parsed by name into CommonRewardType,
            // and Enum.Parse throws on an unknown name.
            if (theDic.ContainsKey(data.ID))
            {
                theDic[data.ID].RewardList.Add(new CommonRewardData((CommonRewardType)Enum.Parse(typeof(CommonRewardType), data.RewardType),
                    data.RewardID,
                    data.RewardNum));
            }
            else
            {
                theDic.Add(data.ID, new PurchaseActivityInfo(data));
            }
        }

        void AddDataToDic(EDActivityData data, Dictionary<int, DailyDiamondActivityInfo> theDic)
        {
            // Merges rows by ID in the same way as the sum-up overload, for daily entries.
            if (theDic.ContainsKey(data.ID))
            {
                theDic[data.ID].RewardList.Add(new CommonRewardData((CommonRewardType)Enum.Parse(typeof(CommonRewardType), data.RewardType),
                    data.RewardID,
                    data.RewardNum));
            }
            else
            {
                theDic.Add(data.ID, new DailyDiamondActivityInfo(data));
            }
        }

        void AddDataToDic(PrivilegeDiamondData data)
        {
            // Plate rows are grouped by GetTime, so each use count maps to a list of reward rows.
            if (AllRewardInfoDic.ContainsKey(data.GetTime))
            {
                AllRewardInfoDic[data.GetTime].Add(new PlateRewardInfo(data));
            }
            else
            {
                List<PlateRewardInfo> theList = new List<PlateRewardInfo>();

                var info = new PlateRewardInfo(data);
                theList.Add(info);

                AllRewardInfoDic.Add(data.GetTime, theList);
            }
        }

        void AddDataToDic(SevenDayActivity data)
        {
            // Merges seven-day rows by ID, like the other overloads.
            if (AllSevenDayDic.ContainsKey(data.ID))
            {
                AllSevenDayDic[data.ID].RewardList.Add(new CommonRewardData((CommonRewardType)Enum.Parse(typeof(CommonRewardType), data.RewardType),
                    data.RewardID,
                    data.RewardNum));
            }
            else
            {
                AllSevenDayDic.Add(data.ID, new SevenDayDiamondActivityInfo(data));
            }

        }

        /// <summary>
        /// 设置当前累计钻石的值，刷新当前活动
        /// </summary>
        public void SetSumUpValue(int value)
        {
            // Every sum-up entry receives the same running total.
            foreach (var item in SumUpAcitvityList.Values)
            {
                item.CurrentValue = value;
            }
        }

        public void SetDailySumUpValue(int value)
        {
            // Every daily entry receives the same daily total.
            foreach (var item in DailyDiamondList)
            {
                item.Value.CurrentValue = value;
            }
        }

        public void Save()
        {
            // Gathers one save record per entry, writes both lists locally under fixed keys, and
            // sends both to the server in a single call.
            List<EDActivitySaveData> saveData = new List<EDActivitySaveData>();
            List<EDActivitySaveData> dailyData = new List<EDActivitySaveData>();
            foreach (var item in SumUpAcitvityList)
            {
                saveData.Add(item.Value.GetSaveData());
            }

            foreach (var item in DailyDiamondList)
            {
                dailyData.Add(item.Value.GetSaveData());
            }

            LocalSaveDataManager.Instance.SaveHeroData("SumDiamondActivityInfo", saveData);
            LocalSaveDataManager.Instance.SaveHeroData("DailyDiamondActivity",dailyData);
            ServerDataManager.Instance.SavePurchaseActivityData(saveData, dailyData);
        }

        public void SaveSevenDayData()
        {
            // Seven-day state has its own key and server call, separate from Save.
            List<SevenDayActivitySaveData> saveData = new List<SevenDayActivitySaveData>();

            foreach (var item in AllSevenDayDic)
            {
                saveData.Add(item.Value.GetSaveData());
            }

            LocalSaveDataManager.Instance.SaveHeroData("SevenDayPurchaseSaveData", saveData);
            ServerDataManager.Instance.SaveSevenDayDiamondData(saveData);
        }

        public void Load()
        {
            // A null list means nothing was saved under that key. Each saved record is applied to
            // the entry with its ID, and the indexer throws for an ID the config-built dictionary
            // lacks, so InitLocalData must run first.
            var sumUpSaveList = LocalSaveDataManager.Instance.LoadHeroDataList<EDActivitySaveData>("SumDiamondActivityInfo");
            var dailySaveList = LocalSaveDataManager.Instance.LoadHeroDataList<EDActivitySaveData>("DailyDiamondActivity");
            var sevenDaySaveList = LocalSaveDataManager.Instance.LoadHeroDataList<SevenDayActivitySaveData>("SevenDayPurchaseSaveData");
            if (sumUpSaveList != null)
            {
                var sumUpList = LocalSaveDataManager.Instance.LoadHeroDataList<EDActivitySaveData>("SumDiamondActivityInfo");
                sumUpList.ForEach(t =>
                {
                    SumUpAcitvityList[t.ID].RefreshActivity(t);
                });
            }

            if (dailySaveList != null)
            {
                var dailyList = LocalSaveDataManager.Instance.LoadHeroDataList<EDActivitySaveData>("DailyDiamondActivity");
                dailyList.ForEach(t =>
                {
                    DailyDiamondList[t.ID].RefreshActivity(t);
                });
            }

            if (sevenDaySaveList != null)
            {
                sevenDaySaveList.ForEach(t => 
                {
                    AllSevenDayDic[t.ID].RefreshSaveData(t);
                });
            }
        }

        public void LoadServerData(JsonData data)
        {
            // Applies server progress by ID, as Load does, from the SumUpDiamond and DailyDiamond
            // arrays under purchaseActivityData.
            var purchaseActivityData = data["purchaseActivityData"];
            if (purchaseActivityData != null)
            {
                var sumUpList = JsonHelper.JsonToClasses<EDActivitySaveData>(purchaseActivityData["SumUpDiamond"].ToString());
                sumUpList.ForEach(t => 
                {
                    SumUpAcitvityList[t.ID].RefreshActivity(t);
                });

                var dailyList = JsonHelper.JsonToClasses<EDActivitySaveData>(purchaseActivityData["DailyDiamond"].ToString());
                dailyList.ForEach(t =>
                {
                    DailyDiamondList[t.ID].RefreshActivity(t);
                });
            }
        }

        public void LoadSevenDayData(JsonData data)
        {
            // Applies the PurchaseSevenDaily array under purchaseSevenDaily to the seven-day
            // entries by ID.
            var sevenDayData = data["purchaseSevenDaily"];
            if (sevenDayData != null)
            {
                var sevenDayList = JsonHelper.JsonToClasses<SevenDayActivitySaveData>(sevenDayData["PurchaseSevenDaily"].ToString());
                sevenDayList.ForEach(t =>
                {
                    AllSevenDayDic[t.ID].RefreshSaveData(t);
                });
            }
        }
    }
}
