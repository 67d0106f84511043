/*
 * Holds one stage-table row; the drop fields are per-minute counts stored as floats, so they can
 * hold fractions such as 0.5.
 */
using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 关卡表的一行：每分钟经验、金币，掉落装备等级，每分钟各颜色装备掉落数（离线和快速战斗收益用）。
    /// </summary>
    [Serializable]
    public class StageData
    {
        public int ID;
        public float ExpPerMin;
        public float GoldPerMin;
        public int EDropLevel;
        public float WhiteDropNum;
        public float GreenDropNum;
        public float BlueDropNum;
        public float PurpleDropNum;
        public float GoldDropNum;
    }
}
