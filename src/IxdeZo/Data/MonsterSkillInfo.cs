/*
 * Wraps one monster skill row as ISkillData: the ID and cooldown come from the row, the level
 * starts at 1, and SetLevel changes it later.
 */
using IxdeZo.DataInterface;

namespace IxdeZo.Data
{
    /// <summary>
    /// 怪物技能：等级随怪物等级（MonsterInfo.SetLevel）。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public class MonsterSkillInfo : ISkillData
    {
        public int SkillID { get; private set; }
        public float SkillCD { get; private set; }
        public int SkillLevel { get; private set; }

        public MonsterSkillInfo(MonsterSkillData data)
        {
            SkillID = data.ID;
            SkillCD = data.CD;
            SkillLevel = 1;
        }

        public void SetLevel(int level)
        {
            SkillLevel = level;
        }

        /// <summary>每只怪物一份，升级互不影响</summary>
        public MonsterSkillInfo GetCopy()
        {
            // Every field is a value type, so raising a copy's level leaves the template and other
            // monsters' copies untouched.
            return (MonsterSkillInfo)MemberwiseClone();
        }
    }
}
