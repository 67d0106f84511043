/*
 * Represents one day of the seven-day top-up event: a reward list built from table rows, plus
 * completed and received flags that round-trip through SevenDayActivitySaveData.
 */
using System;
using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 七日充值的一天：当天完成充值后可领取该天的奖励。
    /// </summary>
    public class SevenDayDiamondActivityInfo
    {
        public int ID { get; private set; }
        public List<CommonRewardData> RewardList { get; set; }
        public bool IsCompleted { get; set; }
        public bool IsReceived { get; set; }

        /// <summary>第一行建立这一天，同 ID 的后续行由管理器追加奖励</summary>
        public SevenDayDiamondActivityInfo(SevenDayActivity data)
        {
            ID = data.ID;
            RewardList = new List<CommonRewardData>();
            // RewardType must name a CommonRewardType member exactly, or Enum.Parse throws.
            RewardList.Add(new CommonRewardData((CommonRewardType)Enum.Parse(typeof(CommonRewardType), data.RewardType), data.RewardID, data.RewardNum));
        }

        public SevenDayActivitySaveData GetSaveData()
        {
            return new SevenDayActivitySaveData { ID = ID, IsCompleted = IsCompleted, IsReceived = IsReceived };
        }

        /// <summary>
        /// Copies both flags without comparing data.ID, so the caller must pass this day's record.
        /// </summary>
        public void RefreshSaveData(SevenDayActivitySaveData data)
        {
            IsCompleted = data.IsCompleted;
            IsReceived = data.IsReceived;
        }
    }
}
