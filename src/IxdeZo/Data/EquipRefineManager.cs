/*
 * Holds the refine table for the current hero. SetRefineTableToUseBasedOnCurHero points
 * RefineAttriList at one of the four per-class lists in LocalData, and readers of RefineAttriList
 * see that class's rows until the next call.
 */
using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 强化表：每个职业一张，按当前英雄的职业选用（与装备表一样）。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class EquipRefineManager : Singleton<EquipRefineManager>
    {
        /// <summary>当前英雄职业的强化表。</summary>
        public List<RefineAttriData> RefineAttriList = new List<RefineAttriData>();

        public void SetRefineTableToUseBasedOnCurHero(HeroType type)
        {
            LocalData data = MonoSingleton<LocalData>.Instance;
            // The list is assigned by reference, not copied, so changes made through
            // RefineAttriList change LocalData's list. A type that matches no case leaves the
            // previous table in place.
            switch (type)
            {
                case HeroType.Warrior:
                    RefineAttriList = data.WarriorRefineDataList;
                    break;
                case HeroType.Knight:
                    RefineAttriList = data.KnightRefineDataList;
                    break;
                case HeroType.Archer:
                    RefineAttriList = data.ArcherRefineDataList;
                    break;
                case HeroType.Mage:
                    RefineAttriList = data.MageRefineDataList;
                    break;
            }
        }
    }
}
