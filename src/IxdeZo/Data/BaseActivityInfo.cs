/*
 * Holds one reward task's progress and claim state. A current value compared against a target
 * decides completion, and a reward list is paid out once on claim. The data constructor fills the
 * task from a config row with a single reward, and callers may append more rewards to the list.
 * GetReward checks completion and the received flag, sets the flag, then grants, records and shows
 * the rewards. Save data keeps only the ID and the received flag, so progress must be set again
 * from elsewhere after RefreshActivity.
 */
namespace IxdeZo.Data
{
    using CodeStage.AntiCheat.ObscuredTypes;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using XLua;

    [LuaCallCSharp(GenFlag.No), Hotfix(HotfixFlag.Stateless)]
    public class BaseActivityInfo
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _id;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ObscuredInt _targetValue;
        /// <summary>
        /// Default label returned by ActivitySource and used in the claim record. SetActivitySource
        /// replaces it, but a subclass that overrides ActivitySource ignores it.
        /// </summary>
        protected string activitySource = "普通任务";
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _activityName;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ObscuredInt _currentValue;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<CommonRewardData> _rewardList;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ObscuredBool _isReceived;

        public BaseActivityInfo()
        {
        }

        public BaseActivityInfo(EDActivityData data)
        {
            // The list is created only here. The parameterless constructor leaves RewardList null,
            // so it must be assigned before GetReward runs.
            this.RewardList = new List<CommonRewardData>();
            this.ID = data.ID;
            this.ActivityName = data.ActivityName;
            this.TargetValue = data.TargetValue;
            // RewardType must exactly name a CommonRewardType member, or Enum.Parse throws and the
            // object is not built.
            this.RewardList.Add(new CommonRewardData((CommonRewardType) Enum.Parse(typeof(CommonRewardType), data.RewardType), data.RewardID, data.RewardNum));
        }

        public int ID
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        public ObscuredInt TargetValue
        {
            get
            {
                return this._targetValue;
            }
            set
            {
                this._targetValue = value;
            }
        }

        public virtual string ActivitySource
        {
            get
            {
                return this.activitySource;
            }
        }

        public string ActivityName
        {
            get
            {
                return this._activityName;
            }
            set
            {
                this._activityName = value;
            }
        }

        public virtual ObscuredInt CurrentValue
        {
            get
            {
                return this._currentValue;
            }
            set
            {
                this._currentValue = value;
            }
        }

        public virtual List<CommonRewardData> RewardList
        {
            get
            {
                return this._rewardList;
            }
            set
            {
                this._rewardList = value;
            }
        }

        public virtual ObscuredBool IsCompleted
        {
            get
            {
                // Reaching the target counts as complete: with target 5, current 5 is complete and
                // 4 is not.
                return this.CurrentValue >= this.TargetValue;
            }
        }

        public virtual ObscuredBool IsReceived
        {
            get
            {
                return this._isReceived;
            }
            set
            {
                this._isReceived = value;
            }
        }

        public virtual void GetReward()
        {
            // Both checks together stop a double payout, so a second call after a claim does
            // nothing.
            if (this.IsCompleted.CBool() && !this.IsReceived.CBool())
            {
                // The flag is set before any reward is granted, so the task already reads as
                // received while the payout runs.
                this.IsReceived = true;
                this.RewardList.ForEach(item => RewardHelper.GetReward(item, RewardSourceType.Task));
                // Each item was granted one by one above, and the whole list is then recorded once
                // under a label built from ActivitySource.
                RewardHelper.RewardFigureOut("领取" + this.ActivitySource, this.RewardList, ChuJianDataLog.ChangeType.FinishActivity);
                RewardHelper.ShowCommonRewardPopup(this.RewardList, 0f, 0f);
            }
        }

        public TaskCompleteType ThisTaskCompleteType
        {
            get
            {
                // Received is checked first, so a claimed task reports Received even if its
                // progress later drops below the target.
                if (this.IsReceived.CBool())
                {
                    return TaskCompleteType.Received;
                }
                if (!this.IsReceived.CBool() && this.IsCompleted.CBool())
                {
                    return TaskCompleteType.Complete;
                }
                return TaskCompleteType.Uncomplete;
            }
        }

        public virtual EDActivitySaveData GetSaveData()
        {
            // Progress is not saved; only the ID and the claim state persist.
            return new EDActivitySaveData { ID = this.ID, IsReceived = this.IsReceived.CBool() };
        }

        public virtual void RefreshActivity(EDActivitySaveData data)
        {
            // Only the claim state is restored; ID, name, target and progress stay as they were
            // built.
            this.IsReceived = data.IsReceived;
        }

        public virtual void SetActivitySource(string activitySource)
        {
            this.activitySource = activitySource;
        }
    }
}
