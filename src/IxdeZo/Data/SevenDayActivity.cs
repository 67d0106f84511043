using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 七日充值表的一行（LocalData.SevenDayDiamondActivityList）：rows with the same ID are one
    /// day's rewards.
    /// </summary>
    [Serializable]
    public class SevenDayActivity
    {
        public int ID;
        public string RewardType;
        public int RewardID;
        public int RewardNum;
    }
}
