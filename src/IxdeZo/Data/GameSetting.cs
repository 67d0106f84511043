/*
 * Tracks which equipment colors are sold automatically, stored per hero on the device. The
 * constructor and InitNewHeroData set every color to false, Save writes only the enabled color
 * names, and Load resets all colors to false before turning the saved ones back on.
 */
using System;
using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 玩家设置（只存本地）：拾取时自动出售的装备颜色。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class GameSetting : Singleton<GameSetting>
    {
        public Dictionary<EquipColor, bool> EquipAutoSellData = new Dictionary<EquipColor, bool>();

        public GameSetting()
        {
            InitNewHeroData();
        }

        /// <summary>新英雄什么颜色都不自动出售。</summary>
        public override void InitNewHeroData()
        {
            foreach (EquipColor color in Enum.GetValues(typeof(EquipColor)))
            {
                EquipAutoSellData[color] = false;
            }
        }

        /// <summary>存自动出售的颜色名。</summary>
        public void Save()
        {
            List<string> colors = new List<string>();
            foreach (KeyValuePair<EquipColor, bool> kv in EquipAutoSellData)
            {
                if (kv.Value)
                {
                    colors.Add(kv.Key.ToString());
                }
            }
            // Only true entries are written, so a color missing from the saved list means off.
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_EquipAutoSell", colors);
        }

        public void Load()
        {
            List<string> colors = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroDataList<string>("_EquipAutoSell");
            // A null list, meaning nothing was saved, leaves the current flags untouched. A name
            // that is not an EquipColor member makes Enum.Parse throw.
            if (colors != null)
            {
                InitNewHeroData();
                colors.ForEach(t => EquipAutoSellData[(EquipColor)Enum.Parse(typeof(EquipColor), t)] = true);
            }
        }
    }
}
