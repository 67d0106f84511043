using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 离线收益存档 (server "offlineRewardData").
    /// </summary>
    [Serializable]
    public class OffLineRewardSaveData
    {
        /// <summary>
        /// A new record has null and 0 here, meaning nothing has been claimed yet.
        /// </summary>
        public string LastRewardTime;   //上次领取时间
        public int RewardTimes;         //今日领取次数
    }
}
