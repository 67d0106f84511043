/*
 * Builds an id-keyed artifact table from the local data rows and answers lookups against it, so
 * InitLocalData has to run before any lookup. A lookup by id returns the shared table object,
 * while a lookup by dungeon returns a copy.
 */
using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 古物表：编号 -> 古物；通关某个副本解锁对应的古物。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class ArtifactManager : Singleton<ArtifactManager>
    {
        public Dictionary<int, ArtifactInfo> AllArtifactList = new Dictionary<int, ArtifactInfo>();

        public override void InitLocalData()
        {
            AllArtifactList.Clear();
            // Add throws if two rows share an Id.
            MonoSingleton<LocalData>.Instance.ArtifactDataList.ForEach(t => AllArtifactList.Add(t.Id, new ArtifactInfo(t)));
        }

        /// <summary>表里的那一件（共用的）。</summary>
        public ArtifactInfo GetArtifactById(int id)
        {
            // An unknown id throws KeyNotFoundException rather than returning null.
            return AllArtifactList[id];
        }

        /// <summary>
        /// 通关该副本解锁的古物，一个新副本（1 级、未激活）。
        /// </summary>
        public ArtifactInfo GetArtifactByDungeonId(int dungeonId)
        {
            foreach (ArtifactInfo info in AllArtifactList.Values)
            {
                if (info.DungeonId == dungeonId)
                {
                    return info.GetCopy();
                }
            }
            // Null when no artifact is tied to this dungeon.
            return null;
        }
    }
}
