using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 英雄职业表的一行: the level-1 first-level attributes and their growth per level, read by
    /// FLAttriGrowth.
    /// </summary>
    [Serializable]
    public class HeroData
    {
        public int ID;
        public string Name;
        public string HeroType;

        public float Strength;
        public float Agility;
        public float Spirit;
        public float Intelligence;
        public float Stamina;
        public float Luck;

        public float StrengthGrow;
        public float AgilityGrow;
        public float SpiritGrow;
        public float IntelligenceGrow;
        public float StaminaGrow;
        public float LuckGrow;
    }
}
