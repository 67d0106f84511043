/*
 * Runs a seven-day sign-up event: it counts game days from the hero's sign-up time, tracks which
 * event tasks are claimed and pays one final reward scaled by the number of claims. Each
 * time-related account message may update the sign-up time and always recomputes the day. Tasks
 * close after day 8, and the reward window closes after day 10 or once server time passes
 * EndReceiveTime. The reward is paid once, either locally through GetAllReward or, when the window
 * lapses with claims, by a server request; both paths set IsSevenDayClose. Task states, the day
 * and both flags are saved together, locally and to the server.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using MMGame;
using Org.BouncyCastle.Utilities.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XLua;

namespace IxdeZo.Data
{
    [LuaCallCSharp]
    [Hotfix(HotfixFlag.Stateless)]
    public class HappySevenDayManager : Singleton<HappySevenDayManager>
    {

        /// <summary>
        /// Game day of the event, 1 on the sign-up game day. RefreshHappySeven recomputes it, and
        /// Load or LoadFromServer restore it.
        /// </summary>
        public ObscuredInt OpenDay;

        private DateTime mRegisterTime;
        /// <summary>
        /// Account creation time from the server; InitNewHeroData sets it to DateTime.MinValue
        /// until a time message carries createdTime.
        /// </summary>
        public DateTime RegisterTime
        {
            get { return mRegisterTime; }
            set { mRegisterTime = value; }
        }

        /// <summary>
        /// Start of the final-reward claim, at 05:00. A sign-up before 05:00 on day D belongs to
        /// game day D-1 and gives 05:00 on D+7. A sign-up at 10:00 on D gives 05:00 on D+8. Both
        /// land where OpenDay reaches 9; its count starts at 04:59:59, one second earlier.
        /// </summary>
        public DateTime ReceiveTime
        {
            get
            {
                DateTime date = new DateTime(RegisterTime.Year, RegisterTime.Month, RegisterTime.Day, 05, 00, 00);
                DateTime receiveDay = new DateTime();
                if(RegisterTime<date)
                {
                    receiveDay = RegisterTime.AddDays(7);
                }
                else
                {
                    receiveDay = RegisterTime.AddDays(8);
                }
                DateTime receiveTime = new DateTime(receiveDay.Year, receiveDay.Month, receiveDay.Day, 05, 00, 00);
                return receiveTime;
            }
        }

        /// <summary>
        /// Two days later is the start of game day 11, the same point at which RefreshHappySeven
        /// closes the reward window.
        /// </summary>
        public DateTime EndReceiveTime
        {
            get { return ReceiveTime.AddDays(2); }
        }

        /// <summary>
        /// Set once OpenDay passes 8; GetAllReward pays only while it is true.
        /// </summary>
        public bool IsActivityClose;

        /// <summary>
        /// Set once the final reward is paid or its window has passed; after that neither reward
        /// path pays.
        /// </summary>
        public bool IsSevenDayClose;

        #region 设置
        /// <summary>
        /// Sent to the server as the reward Id, and granted locally as the genius fragment ID.
        /// </summary>
        public ObscuredInt HappySevenRewardID = 6;
        /// <summary>
        /// Union of every task's data keys, filled by InitLocalData.
        /// </summary>
        public HashSet HappySevenKeys = new HashSet();
        #endregion

        public List<HappySevenActivityInfo> AllHappySevenActivityInfo = new List<HappySevenActivityInfo>();

        /// <summary>
        /// Counted again on each read, so it follows the tasks' current claimed flags.
        /// </summary>
        public ObscuredInt TaskReceiveNum
        {
            get
            {
                return AllHappySevenActivityInfo.FindAll(t => t.IsReceived).Count;
            }
        }


        /// <summary>
        /// From here on, every time-related account message runs HandleTimeRelateEvent.
        /// </summary>
        public override void InitEventListener()
        {
            AccountManager.Instance.TimeRelateEvent += HandleTimeRelateEvent;
        }

        #region 请求数据

        private void HandleTimeRelateEvent(JsonData data)
        {
            // createdTime is optional; without it the stored sign-up time is reused.
            // DateTime.Parse throws on text it cannot read.
            if(((IDictionary)data).Contains("createdTime"))
            {
                DateTime createdTime = DateTime.Parse(data["createdTime"].ToString());
                RegisterTime = createdTime;
            }
            RefreshHappySeven();
            // This check uses the sign-up time just received, or the previous one if the message
            // has none. It runs after RefreshHappySeven so that tasks claimed before the event
            // finished are still paid through the server.
            if (ServerManager.Instance.CurrentServerTime > EndReceiveTime)
                IsSevenDayClose = true;
        }

        public void RefreshHappySeven()
        {
            DateTime currentDate = ServerManager.Instance.CurrentServerTime;
            //看现在是几天
            //先看注册时间有没有过早上四点五十九
            DateTime date = new DateTime(RegisterTime.Year, RegisterTime.Month, RegisterTime.Day, 05, 00, 00);
            // Sign-ups before 05:00 belong to the previous game day, so the count starts from
            // 04:59:59 on the day before. MinValue (no sign-up time yet) has no day before and
            // counts from its own day, which gives a very large OpenDay.
            if (RegisterTime < date && RegisterTime != DateTime.MinValue)
            {
                // Example: a sign-up at 04:00 on day D anchors at 04:59:59 on D-1. At 06:00 on D
                // the interval is 1 day and 1 hour, so OpenDay is 2.
                currentDate = RegisterTime.AddDays(-1);
                currentDate = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day, 04, 59, 59);
            }
            else
                currentDate = new DateTime(RegisterTime.Year, RegisterTime.Month, RegisterTime.Day, 04, 59, 59);

            // Example: a sign-up at 10:00 on day D anchors at 04:59:59 on D. At 06:00 on D+2 the
            // interval is 2 days and 1 hour, so OpenDay is 3.
            var interval = ServerManager.Instance.CurrentServerTime - currentDate;
            OpenDay = interval.Days + 1;
            if (OpenDay > 8)
                IsActivityClose = true;
            // The server request goes out only when tasks were claimed, but the window closes
            // either way, so GetAllReward cannot pay afterwards.
            if (OpenDay > 10&&!IsSevenDayClose)
            {
                if(TaskReceiveNum>0)
                    AskServerForReward();
                IsSevenDayClose = true;
            }
            // Saves on every refresh, even when nothing changed.
            Save();
        }


        public void AskServerForReward()
        {
            JsonData data = new JsonData();
            // The casts unwrap the obscured values into plain ints for the JSON.
            data["Id"] = (int)HappySevenRewardID;
            data["Num"] = (int)TaskReceiveNum;
            data["HeroUUID"] = User.Me.CurHero.HeroUUID;
            ServerManager.Instance.Send("happySevenReward", data);
        }
        #endregion

        /// <summary>
        /// OpenDay and HappySevenKeys are not touched here; RefreshHappySeven or a load sets
        /// OpenDay.
        /// </summary>
        public override void InitNewHeroData()
        {
            RegisterTime = DateTime.MinValue;
            IsActivityClose = false;
            IsSevenDayClose = false;
            AllHappySevenActivityInfo.Clear();
            //读取LocalData
            foreach (var item in LocalData.Instance.HappySevenData)
            {
                AllHappySevenActivityInfo.Add(new HappySevenActivityInfo(item));
            }
        }

        /// <summary>
        /// Rebuilds the tasks from the table as InitNewHeroData does, and also collects their data
        /// keys. The time fields and flags are left alone.
        /// </summary>
        public override void InitLocalData()
        {
            AllHappySevenActivityInfo.Clear();
            //读取LocalData
            foreach (var item in LocalData.Instance.HappySevenData)
            {
                AllHappySevenActivityInfo.Add(new HappySevenActivityInfo(item));
            }
            foreach (var task in AllHappySevenActivityInfo)
            {
                for (int i = 0; i < task.dataKeyArray.Count; i++)
                {
                    HappySevenKeys.Add(task.dataKeyArray[i]);
                }
            }
        }

        public void RefreshData()
        {
            foreach (var item in AllHappySevenActivityInfo)
            {
                item.GetData();
            }
        }

        public void ReceiveTask(BaseTaskInfo task)
        {
            // The save keeps the claim across restarts, and the event tells listeners that a claim
            // happened.
            task.FinishTask();
            Save();
            Singleton<MessageManager>.Instance.CastEvent("Data", "ReceiveSevenDay");
        }

        public void GetAllReward()
        {
            // Pays only in the claim phase, when tasks are closed and the reward has not been
            // taken. Even with no claims the window closes, so a second call gets the not-yet
            // message.
            if(!IsSevenDayClose&&IsActivityClose)
            {
                if (TaskReceiveNum > 0)
                {
                    //发奖励
                    CommonRewardData reward = new CommonRewardData(CommonRewardType.GeniusFrag, HappySevenRewardID, TaskReceiveNum);
                    // The same reward object is granted, then logged, then shown.
                    RewardHelper.GetReward(reward, RewardSourceType.Activity);
                    RewardHelper.RewardFigureOut("七天乐大奖", ChuJianDataLog.ChangeType.HappySevenReward, reward);
                    RewardHelper.ShowCommonRewardPopup(reward);
                }
                else
                {
                    MessageHelper.ShowShortMessage("没有可以领取的奖励哦！");
                }
                IsSevenDayClose = true;
                Singleton<MessageManager>.Instance.CastEvent("Data", "ReceiveSevenDay");
                Save();
            }
            else
                MessageHelper.ShowShortMessage("还未能领取！");
        }


        public void Save()
        {
            //记录各个数据
            List<HappySevenSaveData> HappySaveDataList = new List<HappySevenSaveData>();
            // The common state and the task list go out in one server call but under two local
            // keys.
            AllHappySevenActivityInfo.ForEach(task => HappySaveDataList.Add(task.GetSaveData()));
            HappySevenDaySaveData commonSaveData = new HappySevenDaySaveData();
            commonSaveData.OpenDay = OpenDay;
            commonSaveData.IsActivityClose = IsActivityClose;
            commonSaveData.IsSevenDayClose = IsSevenDayClose;
            LocalSaveDataManager.Instance.SaveHeroData("_CommonHappyData", commonSaveData);
            LocalSaveDataManager.Instance.SaveHeroData("_HappySevenData", HappySaveDataList);
            ServerDataManager.Instance.SaveHappySevenDayData(commonSaveData, HappySaveDataList);
        }

        public void Load()
        {
            // Each saved record updates the table task with the same ID, so InitLocalData or
            // InitNewHeroData must build the list first.
            var list = LocalSaveDataManager.Instance.LoadHeroDataList<HappySevenSaveData>("_HappySevenData");
            if (list != null)
            {
                foreach (var item in list)
                {
                    AllHappySevenActivityInfo.Find(t => t.ID == item.Id).RefreshData(item);
                }
            }
            var commonSaveData = LocalSaveDataManager.Instance.LoadHeroData<HappySevenDaySaveData>("_CommonHappyData");
            // Without a local common record, the current day and flags are kept.
            if (commonSaveData != null)
            {
                OpenDay = commonSaveData.OpenDay;
                IsActivityClose = commonSaveData.IsActivityClose;
                IsSevenDayClose = commonSaveData.IsSevenDayClose;
            }
        }

        public void LoadFromServer(JsonData data)
        {
            JsonData newData = data["happySevenData"];
            // The server block holds both parts as JSON text, under CommonHappyData and
            // HappySevenData.
            HappySevenDaySaveData commonSaveData = JsonHelper.Deserialize<HappySevenDaySaveData>(newData["CommonHappyData"].ToString());
            OpenDay = commonSaveData.OpenDay;
            IsActivityClose = commonSaveData.IsActivityClose;
            IsSevenDayClose = commonSaveData.IsSevenDayClose;
            List<HappySevenSaveData> taskSaveList = JsonHelper.JsonToClasses<HappySevenSaveData>(newData["HappySevenData"].ToString());
            foreach (var item in taskSaveList)
            {
                AllHappySevenActivityInfo.Find(t => t.ID == item.Id).RefreshData(item);
            }
        }

    }
}
