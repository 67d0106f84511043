using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 装备颜色属性表的一行（LocalData.WarriorColorData 等）：the first-level attributes a piece
    /// of this quality level gets from its color, before EquipManager.GetRandomRatio scales them.
    /// </summary>
    [Serializable]
    public class EquipColorData
    {
        public int QualityLevel;
        public float Strength;
        public float Agility;
        public float Spirit;
        public float Intelligence;
        public float Stamina;
        public float Luck;
    }
}
