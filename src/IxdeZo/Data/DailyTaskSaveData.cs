using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 每日任务存档 (server "taskData".Daily).
    /// </summary>
    [Serializable]
    public class DailyTaskSaveData
    {
        public int ID;
        public int CurrentValue;
        public bool IsReceived;
    }
}
