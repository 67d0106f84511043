/*
 * One monster row: identity, display and model names, movement and attack timing, reward growth,
 * skill ids, and a drop chance per equipment color.
 */
using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 怪物表的一行; the Drop_* columns are the drop chances of each equipment color.
    /// </summary>
    [Serializable]
    public class MonsterData
    {
        public int ID;
        public string Name;
        public string ShowName;
        public string Title;
        public bool IsBoss;
        public float MoveSpeed;
        public float AttackInterval;
        public float ShootRange;
        /// <summary>
        /// MonsterManager uses this as a 1-based row number into MonsterAttriDataList: RoleID 1
        /// reads row 0.
        /// </summary>
        public int RoleID;
        public string ModelName;
        public string ShowModelName;
        public int MatId;
        public int Exp_base;
        public int Exp_grow;
        public int Gold_base;
        public int Gold_grow;
        public int MSkill1_ID;  //怪物技能，0为无
        public int MSkill2_ID;
        /// <summary>
        /// MonsterSkillData id of this monster's extra skill.
        /// </summary>
        public int ExSkill_ID;
        /// <summary>
        /// One chance for each color of ItemColor, from white to gold.
        /// </summary>
        public float Drop_white;
        public float Drop_green;
        public float Drop_blue;
        public float Drop_purple;
        public float Drop_gold;
    }
}
