using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 技能表的一行。SkillType, HeroType and RoleSkillType hold enum names parsed by SkillInfo.
    /// </summary>
    [Serializable]
    public class SkillData
    {
        public int ID;
        public string SkillName;
        public string SkillDescribe;    //可含 #value# / #value1# #value2#
        public float SkillBaseValue;    //1级效果值
        public float SkillDeltaValue;   //每级增幅
        public float CD;
        public float LastTime;          //持续时间
        /// <summary>
        /// FixedDamage is the base value, and GrowDamage adds to it per level, like SkillBaseValue
        /// and SkillDeltaValue.
        /// </summary>
        public float FixedDamage;
        public float GrowDamage;        //每级固定伤害增幅
        public int UnlockHonour;        //解锁所需总荣誉
        public int NeedUpgradeLevel;    //解锁所需进阶等级
        public string SkillType;
        public string HeroType;
        public string RoleSkillType;
    }
}
