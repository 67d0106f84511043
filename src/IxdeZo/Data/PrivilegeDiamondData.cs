using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 钻石转盘表的一行. Rows with the same GetTime (the use number) form that use's reward list;
    /// DiamondCost is the price of that use.
    /// </summary>
    [Serializable]
    public class PrivilegeDiamondData
    {
        public int ID;
        public int GetTime;
        public int DiamondCost;
        public string RewardType;
        public int RewardID;
        public int RewardNum;
    }
}
