using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 装备表的一行（每个职业一张表：LocalData.WarriorEquipDataList 等）。HeroType is the hero
    /// type the piece is made for; the stat columns are its base second-level attributes.
    /// </summary>
    [Serializable]
    public class EquipData
    {
        public int ID;
        public string Name;
        public string Position;
        public int QualityLevel;
        public string HeroType;
        public int SellPrice;
        public float HP;
        public float PhyAttack;
        public float MagAttack;
        public float Critical;
        public float Armour;
        public float MagicRes;
        public float Dodge;
        public float Hit;
        public float Tenacity;
        public float Arp;
        public float Mgp;
    }
}
