/*
 * Builds stage rates from the stage table and tracks which equipment the hero's current stage
 * drops. InitLocalData fills AllStageList, CurrentStage picks a row from the hero's CurMaxStage,
 * and Refresh, run when a SetCurMaxStage message arrives on the Data channel, rebuilds CurDropList
 * from EquipManager for that stage's drop level.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 关卡：英雄当前最高关卡对应的关卡数据，以及这一关能掉落的装备。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class StageManager : Singleton<StageManager>
    {
        public List<StageInfo> AllStageList = new List<StageInfo>();

        /// <summary>当前关卡可掉落的装备（表里的原件，掉落时取副本再随机颜色属性）。</summary>
        public List<EquipInfo> CurDropList = new List<EquipInfo>();

        /// <summary>
        /// 英雄正在打的关卡（最高关卡），超出关卡表时用最后一关。
        /// </summary>
        public StageInfo CurrentStage
        {
            get
            {
                // Clamps to 1 through the row count, then converts to a zero-based index:
                // CurMaxStage 0 gives row 0, and 250 with 200 rows gives row 199. An empty list
                // gives index -1 and throws, so InitLocalData must run first.
                int stage = Math.Min(Math.Max((int)User.Me.CurHero.CurMaxStage, 1), AllStageList.Count);
                return AllStageList[stage - 1];
            }
        }

        /// <summary>
        /// The table rows are ordered by stage, starting at stage 1.
        /// </summary>
        public override void InitLocalData()
        {
            // Clearing first lets InitLocalData run again without duplicating stages.
            AllStageList.Clear();
            foreach (StageData data in MonoSingleton<LocalData>.Instance.StageDataList)
            {
                StageInfo info = new StageInfo { ExpPerMin = data.ExpPerMin, GoldPerMin = data.GoldPerMin, EDropLevel = data.EDropLevel };
                info.EquipDropNumDic.Add(EquipColor.White, data.WhiteDropNum);
                info.EquipDropNumDic.Add(EquipColor.Green, data.GreenDropNum);
                info.EquipDropNumDic.Add(EquipColor.Blue, data.BlueDropNum);
                info.EquipDropNumDic.Add(EquipColor.Purple, data.PurpleDropNum);
                info.EquipDropNumDic.Add(EquipColor.Gold, data.GoldDropNum);
                AllStageList.Add(info);
            }
        }

        public override void InitEventListener()
        {
            Singleton<MessageManager>.Instance.AddListener(EventHandler, "Data");
        }

        public void EventHandler(string key, Hashtable hash)
        {
            if (key == "SetCurMaxStage")
            {
                Refresh();
            }
        }

        public override void InitNewHeroData()
        {
            CurDropList.Clear();
        }

        /// <summary>
        /// 按当前关卡的掉落等级，从本职业装备表中取出可掉落的装备。
        /// </summary>
        public void Refresh()
        {
            int level = Singleton<EquipManager>.Instance.GetClosestLevel(CurrentStage.EDropLevel);
            // FindAll returns a new list, so references taken to the old CurDropList keep the old
            // drops.
            CurDropList = Singleton<EquipManager>.Instance.EquipList.FindAll(e => e.QualityLevel == level);
        }
    }
}
