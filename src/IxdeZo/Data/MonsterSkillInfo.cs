using System;
using IxdeZo.DataInterface;

namespace IxdeZo.Data
{
    /// <summary>
    /// 怪物技能：等级随怪物等级（MonsterInfo.SetLevel），数值按等级线性成长。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public class MonsterSkillInfo : ISkillData
    {
        public int SkillID { get; private set; }
        public string SkillName { get; private set; }
        public RoleSkillEffect SkillEffect { get; private set; }
        public float SkillCD { get; private set; }
        public float BaseValue { get; private set; }
        public float DeltaValue { get; private set; }
        public int SkillLevel { get; private set; }

        public MonsterSkillInfo(MonsterSkillData data)
        {
            SkillID = data.ID;
            SkillName = data.SkillName;
            if (!string.IsNullOrEmpty(data.SkillEffect))
            {
                SkillEffect = (RoleSkillEffect)Enum.Parse(typeof(RoleSkillEffect), data.SkillEffect);
            }
            SkillCD = data.CD;
            BaseValue = data.BaseValue;
            DeltaValue = data.DeltaValue;
            SkillLevel = 1;
        }

        /// <summary>Example: base 0.1, delta 0.01 at level 11 gives 0.2.</summary>
        public float SkillValue
        {
            get { return BaseValue + (SkillLevel - 1) * DeltaValue; }
        }

        public void SetLevel(int level)
        {
            SkillLevel = level;
        }

        /// <summary>每只怪物一份，升级互不影响</summary>
        public MonsterSkillInfo GetCopy()
        {
            return (MonsterSkillInfo)MemberwiseClone();
        }
    }
}
