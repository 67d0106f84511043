using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 怪物表：所有怪物（怪物表的一行配上属性表里第 RoleID 行的属性），以及随机模型用的近战、远程模型组。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class MonsterManager : Singleton<MonsterManager>
    {
        public List<MonsterInfo> MonsterList = new List<MonsterInfo>();

        /// <summary>模型组编号 -> 模型名。</summary>
        public Dictionary<int, string[]> MeleeGroup = new Dictionary<int, string[]>();
        public Dictionary<int, string[]> ShootGroup = new Dictionary<int, string[]>();

        /// <summary>
        /// Monsters take skills, talents and pet attributes from their managers, so
        /// MonsterSkillManager, GeniusManager and PetManager read their tables first.
        /// </summary>
        public override void InitLocalData()
        {
            LocalData data = MonoSingleton<LocalData>.Instance;
            MonsterList.Clear();
            data.MonsterDataList.ForEach(t => MonsterList.Add(new MonsterInfo(t, data.MonsterAttriDataList[t.RoleID - 1])));
            MeleeGroup.Clear();
            ShootGroup.Clear();
            foreach (MonsterGroupData group in data.MonsterGroupDataList)
            {
                MeleeGroup.Add(group.ID, group.MeleeGroup.Split(','));
                ShootGroup.Add(group.ID, group.ShootGroup.Split(','));
            }
        }
    }
}
