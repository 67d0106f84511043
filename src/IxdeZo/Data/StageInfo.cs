using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 关卡信息: the per-minute rates of the current stage (StageManager.CurrentStage) from which
    /// OfflineBonusManager pays offline and fast-fight rewards.
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class StageInfo
    {
        public float ExpPerMin;
        public float GoldPerMin;
        /// <summary>
        /// Equipment dropped per minute, by color.
        /// </summary>
        public Dictionary<EquipColor, float> EquipDropNumDic = new Dictionary<EquipColor, float>();
        /// <summary>
        /// Level of the equipment this stage drops.
        /// </summary>
        public int EDropLevel;
    }
}
