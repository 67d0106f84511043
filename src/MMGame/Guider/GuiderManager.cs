/*
 * Keeps one GuiderInfo per GuiderTag for the current hero, plus a lookup of module unlock rows
 * built from LocalData. Loading from the local save or from a server reply goes through
 * SetSaveData, which rebuilds the list; Refresh then adds any tag the save lacks as unfinished.
 * Save converts the list to tag-name records and writes them locally and to the server.
 */
using System;
using System.Collections.Generic;
using IxdeZo.Data;
using LitJson;

namespace MMGame.Guider
{
    /// <summary>
    /// 新手引导的完成情况（本地存档和服务器 "guiderData"），以及各功能模块的解锁关卡。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class GuiderManager : Singleton<GuiderManager>
    {
        public List<GuiderInfo> FOGuiderList = new List<GuiderInfo>();

        public Dictionary<ModuleEnum, ModuleUnlockData> AllModuleUnlockData = new Dictionary<ModuleEnum, ModuleUnlockData>();

        public override void InitLocalData()
        {
            AllModuleUnlockData.Clear();
            // Enum.Parse throws for a module name that isn't in ModuleEnum, and Dictionary.Add
            // throws if two rows name the same module.
            MonoSingleton<LocalData>.Instance.ModuleUnlockDataList.ForEach(t => AllModuleUnlockData.Add((ModuleEnum)Enum.Parse(typeof(ModuleEnum), t.Module), t));
        }

        /// <summary>新英雄：所有引导都未完成。</summary>
        public override void InitNewHeroData()
        {
            FOGuiderList.Clear();
            Refresh();
        }

        /// <summary>
        /// 补上存档里没有的引导（未完成），保证每个引导都在列表里。
        /// </summary>
        public void Refresh()
        {
            foreach (GuiderTag tag in Enum.GetValues(typeof(GuiderTag)))
            {
                // A linear search runs for each tag. Existing entries, finished or not, are left
                // as they are.
                if (FOGuiderList.Find(t => t.Tag == tag) == null)
                {
                    FOGuiderList.Add(new GuiderInfo { Tag = tag });
                }
            }
        }

        public void Save()
        {
            List<GuiderSaveData> list = FOGuiderList.ConvertAll(t => t.GetSaveData());
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_GuiderData", list);
            Singleton<ServerDataManager>.Instance.SaveGuiderData(list);
        }

        public void Load()
        {
            SetSaveData(SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroDataList<GuiderSaveData>("_GuiderData"));
        }

        public void LoadGuiderServerData(JsonData json)
        {
            JsonData data = json["guiderData"];
            if (data != null)
            {
                SetSaveData(JsonHelper.JsonToClasses<GuiderSaveData>(data["GuiderData"].ToString()));
            }
        }

        private void SetSaveData(List<GuiderSaveData> list)
        {
            // A null list, meaning nothing stored, leaves the current list untouched.
            if (list == null)
            {
                return;
            }
            FOGuiderList.Clear();
            // Enum.Parse throws on a saved tag that isn't a GuiderTag name. Duplicate tags in the
            // save are kept as separate entries.
            list.ForEach(t => FOGuiderList.Add(new GuiderInfo { Tag = (GuiderTag)Enum.Parse(typeof(GuiderTag), t.Tag), IsFinished = t.IsFinished }));
            Refresh();
        }
    }
}
