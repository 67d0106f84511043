using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 怪物技能表的一行：1 级数值和每级增量（怪物等级即技能等级）。SkillEffect is a RoleSkillEffect
    /// name (empty for none).
    /// </summary>
    [Serializable]
    public class MonsterSkillData
    {
        public int ID;
        public string SkillName;
        public string SkillEffect;
        public float CD;
        public float BaseValue;
        public float DeltaValue;
    }
}
