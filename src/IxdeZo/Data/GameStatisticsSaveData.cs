using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 游戏统计存档 (server "gameStatisticData").
    /// </summary>
    [Serializable]
    public class GameStatisticsSaveData
    {
        /// <summary>
        /// These are plain ints; the manager keeps the same values as ObscuredInt in memory.
        /// </summary>
        public int MaxStage;            //到达的最高关卡
        public int MaxFight;            //历史最高战力
        public int TotalFastFightNum;   //累计快速战斗次数
        public int PurchaseGoldNum;     //累计购买金币次数
    }
}
