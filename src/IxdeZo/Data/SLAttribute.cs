/*
 * Holds twelve float secondary attributes and lets callers read, add and combine them.
 * GetAttriValue and AddAttriValue map an SLAttri member to its field, GetNonEmptyAttriList walks
 * the enum to collect the non-zero ones for display, and operator + sums two sets field by field
 * into a new value. As a struct, each assignment copies all twelve fields.
 */
using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 二级属性：生命、攻击、防御及各项战斗属性。A value type like FLAttribute, so
    /// FightPowerAccountManager's "last" snapshot keeps its values when the hero's are rebuilt.
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public struct SLAttribute
    {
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
        /// <summary>攻速加成（比例）</summary>
        public float AttackSpeed;

        /// <summary>
        /// 宠物带给英雄的属性：生命和攻击。The attack goes to the current hero's damage type, as the
        /// hero adds it to its own FinalAttribute.
        /// </summary>
        public SLAttribute(PetInfo pet) : this()
        {
            HP = pet.FinalHp;
            // Any damage type other than PhysicalDamage puts the pet's attack into MagAttack;
            // every other field stays 0 from this().
            if (User.Me.CurHero.DamageType == DamageType.PhysicalDamage)
            {
                PhyAttack = pet.FinalAttack;
            }
            else
            {
                MagAttack = pet.FinalAttack;
            }
        }

        /// <summary>
        /// Returns 0 for a value outside the declared SLAttri members, so a cast integer does not
        /// throw.
        /// </summary>
        private float GetAttriValue(SLAttri attri)
        {
            switch (attri)
            {
                case SLAttri.HP: return HP;
                case SLAttri.PhyAttack: return PhyAttack;
                case SLAttri.MagAttack: return MagAttack;
                case SLAttri.Critical: return Critical;
                case SLAttri.Armour: return Armour;
                case SLAttri.MagicRes: return MagicRes;
                case SLAttri.Dodge: return Dodge;
                case SLAttri.Hit: return Hit;
                case SLAttri.Tenacity: return Tenacity;
                case SLAttri.Arp: return Arp;
                case SLAttri.Mgp: return Mgp;
                case SLAttri.AttackSpeed: return AttackSpeed;
                default: return 0f;
            }
        }

        /// <summary>
        /// Adds to one field in place; on a copy, such as a struct read from a list or a property,
        /// the change is lost. Values outside the enum are ignored.
        /// </summary>
        public void AddAttriValue(SLAttri attri, float value)
        {
            switch (attri)
            {
                case SLAttri.HP: HP += value; break;
                case SLAttri.PhyAttack: PhyAttack += value; break;
                case SLAttri.MagAttack: MagAttack += value; break;
                case SLAttri.Critical: Critical += value; break;
                case SLAttri.Armour: Armour += value; break;
                case SLAttri.MagicRes: MagicRes += value; break;
                case SLAttri.Dodge: Dodge += value; break;
                case SLAttri.Hit: Hit += value; break;
                case SLAttri.Tenacity: Tenacity += value; break;
                case SLAttri.Arp: Arp += value; break;
                case SLAttri.Mgp: Mgp += value; break;
                case SLAttri.AttackSpeed: AttackSpeed += value; break;
            }
        }

        /// <summary>非零的属性，按 SLAttri 顺序</summary>
        public Dictionary<SLAttri, float> GetNonEmptyAttriList()
        {
            Dictionary<SLAttri, float> result = new Dictionary<SLAttri, float>();
            // Enum.GetValues returns members sorted by underlying value, which here is the
            // declaration order HP, Hit, Dodge and so on, so keys are added in that order.
            foreach (SLAttri attri in System.Enum.GetValues(typeof(SLAttri)))
            {
                float value = GetAttriValue(attri);
                // Only exact zeros are dropped and negatives are kept: HP 300 and Dodge -5 give
                // two entries, and a default struct gives an empty dictionary.
                if (value != 0f)
                {
                    result.Add(attri, value);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a fresh value so neither operand changes; AttackSpeed is summed too, for example
        /// 0.1 plus 0.2 gives a 0.3 ratio.
        /// </summary>
        public static SLAttribute operator +(SLAttribute a, SLAttribute b)
        {
            SLAttribute r = new SLAttribute();
            r.HP = a.HP + b.HP;
            r.PhyAttack = a.PhyAttack + b.PhyAttack;
            r.MagAttack = a.MagAttack + b.MagAttack;
            r.Critical = a.Critical + b.Critical;
            r.Armour = a.Armour + b.Armour;
            r.MagicRes = a.MagicRes + b.MagicRes;
            r.Dodge = a.Dodge + b.Dodge;
            r.Hit = a.Hit + b.Hit;
            r.Tenacity = a.Tenacity + b.Tenacity;
            r.Arp = a.Arp + b.Arp;
            r.Mgp = a.Mgp + b.Mgp;
            r.AttackSpeed = a.AttackSpeed + b.AttackSpeed;
            return r;
        }
    }
}
