using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 英雄传记副本表：副本编号 -> 副本（Boss、掉落、通关奖励）。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class DungeonManager : Singleton<DungeonManager>
    {
        public Dictionary<int, DungeonInfo> AllDungeonList = new Dictionary<int, DungeonInfo>();

        /// <summary>
        /// The drop lists name items, so ItemManager must have read its table first.
        /// </summary>
        public override void InitLocalData()
        {
            AllDungeonList.Clear();
            MonoSingleton<LocalData>.Instance.DungeonDataList.ForEach(t => AllDungeonList.Add(t.DungeonId, new DungeonInfo(t)));
        }
    }
}
