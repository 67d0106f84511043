/*
 * Skill id, level and value of the battle skill a super jewel gives, fixed at construction.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 宝石技能：超级宝石带给英雄的战斗技能，battle code reads it from IRoleData.MyJewelSkillList.
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class JewelSkillInfo
    {
        public int SkillId { get; private set; }
        public int SkillLevel { get; private set; }
        public float SkillValue { get; private set; }

        public JewelSkillInfo(int skillId, int level, float value)
        {
            SkillId = skillId;
            SkillLevel = level;
            SkillValue = value;
        }
    }
}
