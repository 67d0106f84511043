using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 每日次数配置 (one row): the daily free counts restored on each daily reset.
    /// </summary>
    [Serializable]
    public class DailyCommonData
    {
        public int LeftStageRushTime;
        public int LeftDungeonStageRushTime;
        public int PvpTime;
    }
}
