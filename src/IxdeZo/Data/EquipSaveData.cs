using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 装备存档. ID is the row of the current hero's equipment table; the six attribute fields are
    /// the rolled color attribute (EquipInfo.ColorAttribute), so a reload keeps the same roll.
    /// </summary>
    [Serializable]
    public class EquipSaveData
    {
        public int ID;
        public string EquipColor;
        public float Strength;
        public float Agility;
        public float Spirit;
        public float Intelligence;
        public float Stamina;
        public float Luck;
        public bool IsNew;
    }
}
