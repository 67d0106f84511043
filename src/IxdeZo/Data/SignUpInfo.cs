/*
 * Tracks a daily sign-up reward cycle: a 30-slot prize list chosen from table data, a position
 * that advances by one claim per day, and cumulative prizes unlocked by the total claim count.
 * SignUpManager loads its progress from a local save or from a server message, rebuilds
 * SignUpPrizeList from CurrentPrizeListID through InitClassData, and saves both locally and to the
 * server after each change. A claim grants the current slot and clears isSignUpAvailable; the
 * daily server refresh or a login reset flag sets it back. After the last slot the cycle wraps and
 * a random prize list is drawn.
 */
using LitJson;
using FensaVel;
using System.Collections.Generic;
using UnityEngine;
using XLua;

namespace IxdeZo.Data
{
    /// <summary>
    /// One slot of the 30-day list; Initialize sets type, amount and ID and clears isGot, while
    /// BelongSeriesID keeps whatever value it had.
    /// </summary>
    public class SignUpPrize
	{
		public CommonRewardType prizeType;
        public int prizeValue;
        public int prizeID;

        public bool isGot;

        public int BelongSeriesID;

        public SignUpPrize()
        {
        }

        public void Initialize(CommonRewardType type, int value, int ID)
        {
            this.prizeType = type;
            this.prizeValue = value;
            this.prizeID = ID;
            this.isGot = false;
        }
    }

    /// <summary>
    /// Cumulative prize, claimable once TotalSignUpCount reaches signUpTimeNeeded.
    /// </summary>
    public class TotalSignUpPrize
    {
        public CommonRewardType prizeType;
        public int prizeValue;
        public int prizeID;
        public int signUpTimeNeeded;

        public TotalSignUpPrize()
        {
        }

        public void Initialize(CommonRewardType type, int value, int ID, int need)
        {
            this.prizeType = type;
            this.prizeValue = value;
            this.prizeID = ID;
            this.signUpTimeNeeded = need;
        }
    }

    /// <summary>
    /// Table entry read by InitClassData; prizeType is compared as an exact, case-sensitive string.
    /// </summary>
    [System.Serializable]
    public class SignUpPrizeData
    {
        public string prizeType;
        public int prizeValue;
        public int prizeID;
        public int BelongSeriesID;

        public SignUpPrizeData()
        {
        }

        public void Initialize(string type, int value, int ID)
        {
            this.prizeType = type;
            this.prizeValue = value;
            this.prizeID = ID;
        }
    }

    /// <summary>
    /// Table entry for cumulative prizes; InitLocalData only recognises RewardType "diamond" in
    /// lower case.
    /// </summary>
    [System.Serializable]
    public class TotalSignUpPrizeData
    {
        public int NeededTime;
        public string RewardType;
        public int Value;

        public TotalSignUpPrizeData()
        {
        }
    }

    /// <summary>
    /// Snapshot of SignUpManager progress written locally and to the server; the prize lists
    /// themselves are not stored and are rebuilt from CurrentPrizeListID on load.
    /// </summary>
    [System.Serializable]
    public class SignUpManagerSaveData
    {
        public int CurrentSignUpPositionID;
        public int CurrentTotalSignUpPositionID;
        public int CurrentPrizeListID;

        public int TotalSignUpCount;

        public bool isSignUpAvailable;

        public SignUpManagerSaveData()
        {
        }
    }
    
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public class SignUpManager : Singleton<SignUpManager>
    {
        /// <summary>
        /// List of the normal SignUn prizes of CURRENT list, can change note by note
        /// </summary>
        public List<SignUpPrize> SignUpPrizeList;
        public List<TotalSignUpPrize> TotalSignUpPrizeList;

        /// <summary>
        /// Index in SignUpPrizeList of the next daily prize, kept within 0..29 by the wrap in
        /// GetASignUpPrize.
        /// </summary>
        public int CurrentSignUpPositionID;
        /// <summary>
        /// Index in TotalSignUpPrizeList of the next cumulative prize; it only grows, and once past
        /// the last entry IsTotalPrizeAvailable returns false.
        /// </summary>
        public int CurrentTotalSignUpPositionID;
        /// <summary>
        /// Counts every daily claim and is not reset when the 30-day cycle wraps, so cumulative
        /// thresholds span several cycles.
        /// </summary>
        public int TotalSignUpCount;

        /// <summary>
        /// True while today's prize is unclaimed; GetASignUpPrize clears it and ChangeToANewDay
        /// sets it again.
        /// </summary>
        public bool isSignUpAvailable;

        /// <summary>
        /// Selects which block of 30 table entries forms SignUpPrizeList; ChangeANewPrizeLabel
        /// draws it from 0 to 5.
        /// </summary>
        public int CurrentPrizeListID;

        /// <summary>
        /// Set back to false when a new hero starts; nothing else in SignUpManager sets it.
        /// </summary>
        public bool isUIInitialized = false;

        /// <summary>
        /// Builds list 0 here, since CurrentPrizeListID starts at 0; TotalSignUpPrizeList stays
        /// empty until InitLocalData runs.
        /// </summary>
        public SignUpManager()
        {
            SignUpPrizeList = new List<SignUpPrize>();
            TotalSignUpPrizeList = new List<TotalSignUpPrize>();

            isSignUpAvailable = true;

            InitClassData();
        }

        /// <summary>
        /// Subscribes to server messages, the daily refresh and the account reset event; each
        /// handler ends up changing and saving this manager's state.
        /// </summary>
        public override void InitEventListener()
        {
            MonoSingleton<ServerManager>.Instance.OnServerMessageEvent += OnServerMessage;
            MonoSingleton<ServerManager>.Instance.DailySignUpRefreshServer += ChangeToANewDay;
            Singleton<AccountManager>.Instance.ResetEvent += HandleLoginOrRefreshEvent;
        }

        private void OnServerMessage(string eventName, JsonData data)
        {
            if (eventName == "LoadSignServerInfo")
            {
                LoadServerSignUpManagerData(data);
            }
        }


        /// <summary>
        /// for handle login business
        /// </summary>
        /// <param name="data">login data</param>
        private void HandleLoginOrRefreshEvent(JsonData data)
        {
            // The reset payload must carry a needRefreshSignUp boolean; when true the day is
            // treated as new and the claim is reopened.
            bool bshouldrefresh = (bool)data["needRefreshSignUp"];
            if (bshouldrefresh)
            {
                ChangeToANewDay();
            }
            Debug.LogError("Handle SignUp refresh in frame:" + Time.frameCount);
        }

        public override void InitNewHeroData()
        {
            // Resets progress fields and rebuilds the prize list for list 0.
            CurrentSignUpPositionID = 0;
            CurrentTotalSignUpPositionID = 0;
            TotalSignUpCount = 0;
            isSignUpAvailable = true;
            CurrentPrizeListID = 0;
            InitClassData();

            isUIInitialized = false;
        }

        public void SaveSignUpManagerData()
        {
            SignUpManagerSaveData tempData = new SignUpManagerSaveData();
            tempData.CurrentPrizeListID = CurrentPrizeListID;
            tempData.CurrentSignUpPositionID = CurrentSignUpPositionID;
            tempData.CurrentTotalSignUpPositionID = CurrentTotalSignUpPositionID;
            tempData.TotalSignUpCount = TotalSignUpCount;
            tempData.isSignUpAvailable = isSignUpAvailable;

            // Writes the same snapshot to local hero data under the key SignUpManagerSaveData and
            // to ServerDataManager; LoadSignUpManagerData reads that key back.
            LocalSaveDataManager.Instance.SaveHeroData("SignUpManagerSaveData", tempData);
            Singleton<ServerDataManager>.Instance.SaveSignUpData(tempData);
            Debug.LogError("Save SignUp data in frame:" + Time.frameCount);
        }

        public void LoadSignUpManagerData()
        {
            // With no local save the fields keep their current values and the prize list is not
            // rebuilt.
            SignUpManagerSaveData tempData = LocalSaveDataManager.Instance.LoadHeroData<SignUpManagerSaveData>("SignUpManagerSaveData");
            if (tempData != null)
            {
                CurrentPrizeListID = tempData.CurrentPrizeListID;
                CurrentSignUpPositionID = tempData.CurrentSignUpPositionID;
                CurrentTotalSignUpPositionID = tempData.CurrentTotalSignUpPositionID;
                TotalSignUpCount = tempData.TotalSignUpCount;
                isSignUpAvailable = tempData.isSignUpAvailable;
                InitClassData();
            }
            Debug.LogError("Load SignUp data in frame:" + Time.frameCount);
        }

        public void LoadServerSignUpManagerData(JsonData data)
        {
            // The save is nested twice: the message holds signUpSaveData, whose SignUpSaveData
            // value is turned back into JSON text and deserialized here.
            JsonData SignUpData = data["signUpSaveData"];

            SignUpManagerSaveData tempData = JsonHelper.Deserialize<IxdeZo.Data.SignUpManagerSaveData>(SignUpData["SignUpSaveData"].ToString());

            if (tempData != null)
            {
                CurrentPrizeListID = tempData.CurrentPrizeListID;
                CurrentSignUpPositionID = tempData.CurrentSignUpPositionID;
                CurrentTotalSignUpPositionID = tempData.CurrentTotalSignUpPositionID;
                TotalSignUpCount = tempData.TotalSignUpCount;
                isSignUpAvailable = tempData.isSignUpAvailable;
                InitClassData();
            }
            Debug.LogError("Load SignUp data from server in frame:" + Time.frameCount);
        }

        public override void InitClassData()
        {
            // Runs from the constructor and again whenever CurrentPrizeListID is set, so the list
            // is rebuilt from the value the field holds at that time.
            SignUpPrizeList.Clear();
            for (int i = 0; i < 30; i++)
            {
                SignUpPrize tempPrize = new SignUpPrize();
                // Table entries are grouped in blocks of 30 per list ID; for example list 2, day 5
                // (i = 4) reads entry 4 + 60 = 64, and with list IDs up to 5 the table needs at
                // least 180 entries.
                SignUpPrizeData tempData = LocalData.Instance.SignUpPrizeDataList[i + 30 * CurrentPrizeListID];

                // Gold, Diamond and Honor prizes pass ID 0 while the other types keep the table's
                // prizeID; the table string "Honor" maps to CommonRewardType.Honour, and a type
                // string matching no branch adds no entry.
                if (tempData.prizeType == "Gold")
                {
                    tempPrize.Initialize(CommonRewardType.Gold, tempData.prizeValue, 0);
                    SignUpPrizeList.Add(tempPrize);
                }
                else if (tempData.prizeType == "Diamond")
                {
                    tempPrize.Initialize(CommonRewardType.Diamond, tempData.prizeValue, 0);
                    SignUpPrizeList.Add(tempPrize);
                }
                else if (tempData.prizeType == "Honor")
                {
                    tempPrize.Initialize(CommonRewardType.Honour, tempData.prizeValue, 0);
                    SignUpPrizeList.Add(tempPrize);
                }
                else if (tempData.prizeType == "GeniusFrag")
                {
                    tempPrize.Initialize(CommonRewardType.GeniusFrag, tempData.prizeValue, tempData.prizeID);
                    SignUpPrizeList.Add(tempPrize);
                }
                else if (tempData.prizeType == "Item")
                {
                    tempPrize.Initialize(CommonRewardType.Item, tempData.prizeValue, tempData.prizeID);
                    SignUpPrizeList.Add(tempPrize);
                }
                else if (tempData.prizeType == "Jewel")
                {
                    tempPrize.Initialize(CommonRewardType.Jewel, tempData.prizeValue, tempData.prizeID);
                    SignUpPrizeList.Add(tempPrize);
                }
                else if (tempData.prizeType == "PetFrag")
                {
                    tempPrize.Initialize(CommonRewardType.PetFrag, tempData.prizeValue, tempData.prizeID);
                    SignUpPrizeList.Add(tempPrize);
                }
            }
        }

        public override void InitLocalData()
        {
            // Appends one entry per table row in row order, so list and table indexes match; the
            // list is not cleared first.
            List<TotalSignUpPrizeData> tempDataList = LocalData.Instance.TotalSignUpPrizeDataList;
            for (int i = 0; i < tempDataList.Count; i++)
            {
                TotalSignUpPrize tempPrize = new TotalSignUpPrize();

                // Rows with any other RewardType are still appended with default fields (value 0,
                // need 0), which keeps the index alignment.
                if (tempDataList[i].RewardType == "diamond")
                {
                    tempPrize.Initialize(CommonRewardType.Diamond, tempDataList[i].Value, 0, tempDataList[i].NeededTime);
                }

                TotalSignUpPrizeList.Add(tempPrize);
            }
        }

        /// <summary>
        /// When player tap the prize icon
        /// </summary>
        public void TryGetSignUpPrizeFromTappingPrizeIcon(int ID)
        {
            // Tapping the current slot while a claim is open claims it; any other tap, including a
            // repeat on the slot just claimed, only shows what that slot holds, so ID must lie
            // within SignUpPrizeList.
            if (isSignUpAvailable == true && ID == CurrentSignUpPositionID)
            {
                GetASignUpPrize();
            }
            else
            {
                var tmpData = SignUpPrizeList[ID];
                RewardHelper.ShowCommonRewardTips(GetCommonRewardDataFromPrize(tmpData));
            }
        }

        /// <summary>
        /// When player tap the prize icon
        /// </summary>
        public void GetASignUpPrize()
        {
            if (isSignUpAvailable == false)
            {
                MessageHelper.ShowShortMessage("今天已经完成签到，请明天再来");
                return;
            }
            // Grants the reward, logs it and shows the popup before the counters move, so
            // everything refers to the slot being claimed.
            var tempPrize = SignUpPrizeList[CurrentSignUpPositionID];
            var rewardList = new List<CommonRewardData>();
            rewardList.Add(RewardHelper.GetCommonReward(tempPrize.prizeType, tempPrize.prizeID, tempPrize.prizeValue));
            RewardHelper.GetReward(rewardList, RewardSourceType.SignUp);
            RewardHelper.RewardFigureOut("每日签到", rewardList, ChuJianDataLog.ChangeType.DailySign);

            RewardHelper.ShowCommonRewardPopup(rewardList, 0, 0);

            // Example: claiming at position 29 makes it 30, which the check below wraps to 0
            // before a new list is drawn.
            CurrentSignUpPositionID++;
            TotalSignUpCount++;
            isSignUpAvailable = false;

            Singleton<MessageManager>.Instance.CastEvent("Data", "GetASignUpPrize");

            // After day 30 the position wraps to 0 and a new prize list ID is drawn, from which
            // ChangeANewPrizeLabel rebuilds SignUpPrizeList.
            if (CurrentSignUpPositionID == 30)
            {
                CurrentSignUpPositionID = 0;
                // The position is already 0 when ChangeANewPrizeLabel saves, so the stored
                // snapshot holds the wrapped position and the new list ID.
                ChangeANewPrizeLabel();
                SaveSignUpManagerData();
            }
            else
            {
                SaveSignUpManagerData();
            }
        }

        public bool IsTotalPrizeAvailable()
        {
            // The first test comes first so the list is not indexed past its end once every
            // cumulative prize is taken; otherwise, for example, a threshold of 7 with a count of
            // 6 gives false.
            if (CurrentTotalSignUpPositionID > LocalData.Instance.TotalSignUpPrizeDataList.Count - 1 || TotalSignUpCount < TotalSignUpPrizeList[CurrentTotalSignUpPositionID].signUpTimeNeeded)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public void GetATotalSignUpPrize()
        {
            if (IsTotalPrizeAvailable() == false)
            {
                MessageHelper.ShowShortMessage("签到积累到一定次数后才能领取宝箱哦！");
                return;
            }
            // Every cumulative prize is granted as Diamond with the stored value, whatever its
            // prizeType.
            var rewardData = new CommonRewardData(CommonRewardType.Diamond, TotalSignUpPrizeList[CurrentTotalSignUpPositionID].prizeValue);
            var rewardList = new List<CommonRewardData>();
            RewardHelper.GetReward(rewardData, RewardSourceType.SignUp);
            rewardList.Add(rewardData);

            RewardHelper.ShowCommonRewardPopup(rewardList, 0, 0);

            // Advances to the next threshold; TotalSignUpCount is not spent, so several prizes can
            // become claimable one after another.
            CurrentTotalSignUpPositionID++;
            SaveSignUpManagerData();

            Singleton<MessageManager>.Instance.CastEvent("Data", "GetATotalSignUpPrize");
        }

        /// <summary>
        /// Only when get all of signup prize
        /// </summary>
        public void ChangeANewPrizeLabel()
        {

			// The event is cast before the list ID changes, so listeners still see the old list;
			// Random.Range with int arguments excludes 6, giving IDs 0 to 5, and the same list can
			// be drawn again.
			Singleton<MessageManager>.Instance.CastEvent("Data", "ChangeANewPrizeLabel");
            CurrentPrizeListID = Random.Range(0, 6);
            InitClassData();
            SaveSignUpManagerData();
        }

        public void ChangeToANewDay()
        {
            // Only reopens the claim; the position and count stay unchanged, so missed days do not
            // advance the cycle.
            isSignUpAvailable = true;
            SaveSignUpManagerData();
        }

        private CommonRewardData GetCommonRewardDataFromPrize(SignUpPrize thisPrize)
        {
            return RewardHelper.GetCommonReward(thisPrize.prizeType, thisPrize.prizeID, thisPrize.prizeValue);
        }
    }
}
