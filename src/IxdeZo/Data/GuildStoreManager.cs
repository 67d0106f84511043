/*
 * Keeps one purchase record per guild store item, keyed by the table item ID, and saves, loads and
 * prices store refreshes. InitNewHeroData rebuilds the dictionary from the local table. Both load
 * paths only update entries that are already in it, so the table must be read first. Save turns
 * every entry into a save record and writes the list locally and to the server. The refresh price
 * depends on today's refresh count, which the daily data manager holds.
 */
using System.Collections.Generic;
using LitJson;

namespace IxdeZo.Data
{
    /// <summary>
    /// 公会商城：表里每件商品和已购买次数（存本地并上传 "guildStoreData"），以及刷新价格。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class GuildStoreManager : Singleton<GuildStoreManager>
    {
        public Dictionary<int, GuildStoreItemInfo> GuildStoreItemList = new Dictionary<int, GuildStoreItemInfo>();

        /// <summary>
        /// 下一次刷新的钻石价格，随今天已刷新的次数上涨。
        /// </summary>
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GuildRefreshPrice
        {
            // The price is computed on each read, so it follows the daily refresh count without
            // storing anything here.
            get { return Singleton<CommonData>.Instance.GetTimesDiamondPrice(PurchaseTimesType.GuildStore, Singleton<DailyDataManager>.Instance.GuildStoreRefreshTime); }
        }

        public override void InitLocalData()
        {
            InitNewHeroData();
        }

        /// <summary>新英雄：每件商品都没买过。</summary>
        public override void InitNewHeroData()
        {
            GuildStoreItemList.Clear();
            // Dictionary.Add throws if the table repeats an ID.
            MonoSingleton<LocalData>.Instance.GuildStoreDataList.ForEach(t => GuildStoreItemList.Add(t.ID, new GuildStoreItemInfo(t)));
        }

        public void Save()
        {
            List<GuildStoreSaveData> list = new List<GuildStoreSaveData>();
            foreach (GuildStoreItemInfo item in GuildStoreItemList.Values)
            {
                list.Add(item.GetSaveData());
            }
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_GuildStoreData", list);
            Singleton<ServerDataManager>.Instance.SaveGuildStoreData(list);
        }

        public void Load()
        {
            // If the local list is null, SetSaveData returns at once and every item keeps its
            // current state.
            SetSaveData(SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroDataList<GuildStoreSaveData>("_GuildStoreData"));
        }

        public void LoadFromServer(JsonData json)
        {
            JsonData data = json["guildStoreData"];
            if (data != null)
            {
                // The list sits under a second key, GuildStoreData, inside the guildStoreData
                // block.
                SetSaveData(JsonHelper.JsonToClasses<GuildStoreSaveData>(data["GuildStoreData"].ToString()));
            }
        }

        /// <summary>存档里不在表中的商品（已下架）跳过。</summary>
        private void SetSaveData(List<GuildStoreSaveData> list)
        {
            if (list == null)
            {
                return;
            }
            foreach (GuildStoreSaveData data in list)
            {
                GuildStoreItemInfo item;
                // Items absent from the save keep their current state.
                if (GuildStoreItemList.TryGetValue(data.ID, out item))
                {
                    item.RefreshData(data);
                }
            }
        }
    }
}
