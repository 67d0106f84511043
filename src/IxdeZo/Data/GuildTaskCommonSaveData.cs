using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 公会任务通用存档 (server "guildTaskCommonData").
    /// </summary>
    [Serializable]
    public class GuildTaskCommonSaveData
    {
        /// <summary>
        /// These field names are the JSON keys in both the local and the server saves.
        /// </summary>
        public int FinishedTimes;       //今日已完成公会任务次数
        public int TotalContribution;   //累计贡献
    }
}
