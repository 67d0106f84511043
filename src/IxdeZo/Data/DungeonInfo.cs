/*
 * Turns a DungeonData record, whose fields mirror DungeonInfo's, into a read-only DungeonInfo and
 * parses its DropData text into a map from ItemInfo to drop chance. The constructor looks each
 * dropped item up in ItemManager's AllItemDic, so items must be loaded before any DungeonInfo is
 * built. DungeonSaveData pairs a dungeon ID with a stage ID for saving.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using FensaVel;
using System;
using XLua;

namespace IxdeZo.Data
{
    /// <summary>
    /// Serializable record of dungeon settings; DropData holds the drop list as text that the
    /// DungeonInfo constructor parses.
    /// </summary>
    [System.Serializable]
	public class DungeonData
	{
		public int DungeonId;
		public int LevelId;
		public string Name;
		public string SceneName;
		public int BossId;
		public int BossLevel;
		public int UnlockStageId;		
		public string DropData;
		public string ModelName;
		public float ClearGold;
		public float ClearExp;
	}

	[System.Serializable]
	public class DungeonSaveData
	{
        public int DungeonId;
		public int PassStageId;
	}

    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public class DungeonInfo
    {
        public int DungeonId { get; private set; }  //副本编号
        public int LevelId { get; private set; } //play关卡ID
        public string Name { get; private set; } 
        public string SceneName { get; private set; }
        public int BossId { get; private set; }  //boss ID
        public int BossLevel { get; private set; } //boss Level
        public int UnlockStageId { get; private set; } //解锁需要关卡
        public string ModelName { get; private set; }
        public float ClearGold { get; private set; } //通关 金币
        public float ClearExp { get; private set; }  //通关 经验
        /// <summary>
        /// Filled by the constructor from DropData; the values are the chances exactly as parsed,
        /// with no scaling.
        /// </summary>
        public Dictionary<ItemInfo, float> ItemDropChanceDic;  //掉落物品字典系列


        public DungeonInfo(DungeonData duData)
        {
            ItemDropChanceDic = new Dictionary<ItemInfo, float>();

            DungeonId = duData.DungeonId;
            LevelId = duData.LevelId;
            Name = duData.Name;
            SceneName = duData.SceneName;
            BossId = duData.BossId;
            BossLevel = duData.BossLevel;
            UnlockStageId = duData.UnlockStageId;
            ModelName = duData.ModelName;
            ClearGold = duData.ClearGold;
            ClearExp = duData.ClearExp;


            // DropData is a comma list of "itemId#chance" pairs, for example "12#0.5,30#0.1"; empty
            // entries (no drops, a trailing comma) are skipped.
            string[] _dropdatas = duData.DropData.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string _str in _dropdatas)
            {
                //每一个物品的信息有ID和掉落概率组成

                string[] _itemstr = _str.Split('#');
                // Each entry must contain '#', and its ID must be a key of AllItemDic and appear
                // only once in the list, or the dictionary indexer or Add throws.
                int _itemId = int.Parse(_itemstr[0]);
                // Parsed with the invariant culture so a '.' decimal point reads the same under
                // any system locale.
                float _chance = float.Parse(_itemstr[1], System.Globalization.CultureInfo.InvariantCulture);
                ItemInfo _item = Singleton<ItemManager>.Instance.AllItemDic[_itemId];
                ItemDropChanceDic.Add(_item, _chance);
            }
        }

        /// <summary>
        /// 返回副本的Boss
        /// </summary>
        /// <returns></returns>
        public MonsterInfo GetDungeonBoss()
        {
            // Takes the first monster in MonsterList whose ID equals BossId, so BossId must match
            // an entry; SetLevel then acts on the object that GetCopy returns.
            MonsterInfo _monsterInfo = Singleton<MonsterManager>.Instance.MonsterList.Find(m => m.ID == BossId).GetCopy();
            _monsterInfo.SetLevel(BossLevel);
            return _monsterInfo;
        }
    }
}
