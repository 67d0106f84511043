using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 公会任务存档, one task of the current or the finished list.
    /// </summary>
    [Serializable]
    public class GuildTaskSaveData
    {
        public int ID;
        public int CurrentValue;
        public bool IsReceived;
    }
}
