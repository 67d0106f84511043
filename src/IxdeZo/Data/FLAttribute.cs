using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 一级属性：力量、敏捷、精神、智力、体力、幸运。
    /// A value type: assigning copies it, so HeroInfo's confirmed points (userBaseFLAttribute) and
    /// pending points (unSavedAttri) never share storage, and an unset field is an empty block.
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public struct FLAttribute
    {
        public float Strength;
        public float Agility;
        public float Spirit;
        public float Intelligence;
        public float Stamina;
        public float Luck;

        /// <summary>装备颜色属性表的一行（按品质等级）</summary>
        public FLAttribute(EquipColorData data)
        {
            Strength = data.Strength;
            Agility = data.Agility;
            Spirit = data.Spirit;
            Intelligence = data.Intelligence;
            Stamina = data.Stamina;
            Luck = data.Luck;
        }

        public static FLAttribute Empty()
        {
            return new FLAttribute();
        }

        /// <summary>
        /// 按等级成长的基础属性：level-1 values plus (level - 1) growth steps. The growth rows are
        /// per hero type already, so heroType only names whose growth it is.
        /// Example: Strength 10, grow 2, level 5 gives 18.
        /// </summary>
        public static FLAttribute GetFromGrowth(FLAttriGrowth growth, int level, HeroType heroType)
        {
            return growth.BaseAttri + growth.GrowAttri * (level - 1);
        }

        public float GetAttriValue(FLAttri attri)
        {
            switch (attri)
            {
                case FLAttri.Strength: return Strength;
                case FLAttri.Agility: return Agility;
                case FLAttri.Spirit: return Spirit;
                case FLAttri.Intelligence: return Intelligence;
                case FLAttri.Stamina: return Stamina;
                default: return Luck;
            }
        }

        public void SetAttriValue(FLAttri attri, float value)
        {
            switch (attri)
            {
                case FLAttri.Strength: Strength = value; break;
                case FLAttri.Agility: Agility = value; break;
                case FLAttri.Spirit: Spirit = value; break;
                case FLAttri.Intelligence: Intelligence = value; break;
                case FLAttri.Stamina: Stamina = value; break;
                case FLAttri.Luck: Luck = value; break;
            }
        }

        public void AddAttriValue(FLAttri attri, float value)
        {
            SetAttriValue(attri, GetAttriValue(attri) + value);
        }

        public void Clear()
        {
            Strength = Agility = Spirit = Intelligence = Stamina = Luck = 0f;
        }

        public float CountTotal()
        {
            return Strength + Agility + Spirit + Intelligence + Stamina + Luck;
        }

        /// <summary>非零的属性，按 FLAttri 顺序</summary>
        public Dictionary<FLAttri, float> GetNonEmptyAttriList()
        {
            Dictionary<FLAttri, float> result = new Dictionary<FLAttri, float>();
            foreach (FLAttri attri in System.Enum.GetValues(typeof(FLAttri)))
            {
                float value = GetAttriValue(attri);
                if (value != 0f)
                {
                    result.Add(attri, value);
                }
            }
            return result;
        }

        /// <summary>
        /// 一级属性换算二级属性. The hero type's main attribute (as HeroInfo.GetMainAttri: Warrior
        /// Strength, Knight Spirit, Archer Agility, Mage Intelligence) gives 3 attack each, physical
        /// for Warrior and Archer, magic for Knight and Mage; the other stats come from fixed
        /// ratios. Example: a Warrior with Strength 10 and Stamina 10 has 150 HP and 30 PhyAttack.
        /// </summary>
        public SLAttribute GetSLAttri(HeroType heroType)
        {
            SLAttribute sl = new SLAttribute();
            sl.HP = Stamina * 10f + Strength * 5f;
            switch (heroType)
            {
                case HeroType.Warrior: sl.PhyAttack = Strength * 3f; break;
                case HeroType.Archer: sl.PhyAttack = Agility * 3f; break;
                case HeroType.Knight: sl.MagAttack = Spirit * 3f; break;
                case HeroType.Mage: sl.MagAttack = Intelligence * 3f; break;
            }
            sl.Armour = Strength * 1f + Stamina * 0.5f;
            sl.MagicRes = Spirit * 1f + Intelligence * 0.5f;
            sl.Critical = Luck * 1f + Agility * 0.2f;
            sl.Dodge = Agility * 0.5f;
            sl.Hit = Agility * 0.3f + Luck * 0.5f;
            sl.Tenacity = Stamina * 0.3f + Spirit * 0.3f;
            sl.Arp = Strength * 0.3f;
            sl.Mgp = Intelligence * 0.3f;
            // A fraction added to the base attack rate: 100 Agility attacks 10% faster.
            sl.AttackSpeed = Agility * 0.001f;
            return sl;
        }

        public static FLAttribute operator +(FLAttribute a, FLAttribute b)
        {
            FLAttribute r = new FLAttribute();
            r.Strength = a.Strength + b.Strength;
            r.Agility = a.Agility + b.Agility;
            r.Spirit = a.Spirit + b.Spirit;
            r.Intelligence = a.Intelligence + b.Intelligence;
            r.Stamina = a.Stamina + b.Stamina;
            r.Luck = a.Luck + b.Luck;
            return r;
        }

        public static FLAttribute operator *(FLAttribute a, float ratio)
        {
            FLAttribute r = new FLAttribute();
            r.Strength = a.Strength * ratio;
            r.Agility = a.Agility * ratio;
            r.Spirit = a.Spirit * ratio;
            r.Intelligence = a.Intelligence * ratio;
            r.Stamina = a.Stamina * ratio;
            r.Luck = a.Luck * ratio;
            return r;
        }
    }
}
