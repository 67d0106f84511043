/*
 * Turns one diamond plate row into a reward, parsing RewardType as a CommonRewardType name;
 * Enum.Parse throws ArgumentException when the name is not a member.
 */
using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 额度不足特惠第 GetTime 次使用时可得的一个奖励。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public class PlateRewardInfo
    {
        public CommonRewardData Reward { get; private set; }

        public PlateRewardInfo(PrivilegeDiamondData data)
        {
            Reward = RewardHelper.GetCommonReward((CommonRewardType)Enum.Parse(typeof(CommonRewardType), data.RewardType), data.RewardID, data.RewardNum);
        }
    }
}
