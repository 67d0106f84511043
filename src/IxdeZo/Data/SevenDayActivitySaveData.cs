using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 每日累计充值(七日)存档 (local "SevenDayPurchaseSaveData", server "purchaseSevenDaily").
    /// </summary>
    [Serializable]
    public class SevenDayActivitySaveData
    {
        public int ID;
        public bool IsCompleted;
        public bool IsReceived;
    }
}
