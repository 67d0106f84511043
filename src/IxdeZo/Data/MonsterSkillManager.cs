/*
 * Fills a table of monster skill templates keyed by skill ID from the local data rows, clearing it
 * first so InitLocalData can run again.
 */
using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 怪物技能表：编号 -> 技能（怪物各取一份副本）。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class MonsterSkillManager : Singleton<MonsterSkillManager>
    {
        public Dictionary<int, MonsterSkillInfo> MSkillDic = new Dictionary<int, MonsterSkillInfo>();

        public override void InitLocalData()
        {
            MSkillDic.Clear();
            // Dictionary.Add throws if two rows share an ID.
            MonoSingleton<LocalData>.Instance.MonsterSkillDataList.ForEach(t => MSkillDic.Add(t.ID, new MonsterSkillInfo(t)));
        }
    }
}
