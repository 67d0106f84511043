/*
 * Turns a rank-reward row into its ID plus a resolved reward object.
 */
using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 排名奖励的一行的奖励。The server's activity rewards may replace
    /// theReward (EDActivityManager.SetRewardData).
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class RankRewardInfo
    {
        public int ID;
        public CommonRewardData theReward;

        public RankRewardInfo(RankRewardData data)
        {
            ID = data.ID;
            // RewardType must be the exact, case-sensitive name of a CommonRewardType member, or
            // Enum.Parse throws ArgumentException; a null name throws ArgumentNullException.
            theReward = RewardHelper.GetCommonReward((CommonRewardType)Enum.Parse(typeof(CommonRewardType), data.RewardType), data.RewardId, data.RewardNum);
        }
    }
}
