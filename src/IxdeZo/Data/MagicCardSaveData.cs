using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 魔卡存档: a card owned, when it ends and whether today's reward is taken.
    /// </summary>
    [Serializable]
    public class MagicCardSaveData
    {
        public int ID;
        public string EndTime;
        public bool IsTodayReceived;
    }
}
