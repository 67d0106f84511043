using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 天赋商城存档. The lower-case goldOnceTimes is the key the server stores.
    /// </summary>
    [Serializable]
    public class GeniusStoreSaveData
    {
        public int goldOnceTimes;
        public bool IsTodayFree;
        public bool IsTenFreeGet;
        public int GoldTenceTimes;
        public int GoldTenceLuckWeight;
    }
}
