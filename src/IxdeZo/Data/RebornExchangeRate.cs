using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 重生时金币换钻石的表的一行：Id 是重生等级，金币不超过 GoldNum 时换 DiamondNum 钻石。
    /// </summary>
    [Serializable]
    public class RebornExchangeRate
    {
        public int Id;
        public float GoldNum;
        public int DiamondNum;
    }
}
