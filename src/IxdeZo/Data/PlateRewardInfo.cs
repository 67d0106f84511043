using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 额度不足特惠第 GetTime 次使用时可得的一个奖励，以及那一次的钻石价。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public class PlateRewardInfo
    {
        public int ID { get; private set; }
        public int GetTime { get; private set; }
        public int DiamondCost { get; private set; }
        public CommonRewardData Reward { get; private set; }

        public PlateRewardInfo(PrivilegeDiamondData data)
        {
            ID = data.ID;
            GetTime = data.GetTime;
            DiamondCost = data.DiamondCost;
            Reward = RewardHelper.GetCommonReward((CommonRewardType)Enum.Parse(typeof(CommonRewardType), data.RewardType), data.RewardID, data.RewardNum);
        }
    }
}
