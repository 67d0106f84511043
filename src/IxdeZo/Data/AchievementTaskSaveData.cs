/*
 * One achievement task's saved state: its ID, its progress and whether its reward was taken.
 */
using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 成就任务存档 (server "taskData".Achievement).
    /// </summary>
    [Serializable]
    public class AchievementTaskSaveData
    {
        public int ID;
        public int CurrentValue;
        public bool IsReceived;
    }
}
