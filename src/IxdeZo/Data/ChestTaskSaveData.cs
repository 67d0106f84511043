using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 任务活跃宝箱存档 (server "taskData".Chest).
    /// </summary>
    [Serializable]
    public class ChestTaskSaveData
    {
        public int ID;
        public bool IsReceived;
    }
}
