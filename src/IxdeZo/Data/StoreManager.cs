/*
 * Runs the common store: GetNewStoreItem draws up to six distinct rows from the store table into
 * StoreItemList, and the save and load methods move that list between memory, the local hero save
 * and the server. A new hero gets a fresh draw.
 */
using System.Collections.Generic;
using LitJson;

namespace IxdeZo.Data
{
    /// <summary>
    /// 普通商城：从商城表随机上架的商品和售出状态，存本地并上传 "commonStoreData"。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class StoreManager : Singleton<StoreManager>
    {
        /// <summary>每次上架的商品数。</summary>
        public const int StoreItemNum = 6;

        public List<NormalStoreItemSaveData> StoreItemList = new List<NormalStoreItemSaveData>();

        public override void InitNewHeroData()
        {
            GetNewStoreItem();
        }

        /// <summary>
        /// 从商城表（CommonStoreDataList，每行是一件商品）里不重复地随机挑选上架，都未售出。
        /// </summary>
        public void GetNewStoreItem()
        {
            // Copies the table into a pool so removals do not shrink the table itself.
            List<NormalStoreItemSaveData> pool = new List<NormalStoreItemSaveData>(MonoSingleton<LocalData>.Instance.CommonStoreDataList);
            StoreItemList = new List<NormalStoreItemSaveData>();
            // A table with fewer than six rows puts all of its rows on sale in random order.
            while (StoreItemList.Count < StoreItemNum && pool.Count > 0)
            {
                // The integer overload of UnityEngine.Random.Range excludes the max, so the index
                // is always within the pool.
                int index = UnityEngine.Random.Range(0, pool.Count);
                NormalStoreItemSaveData row = pool[index];
                pool.RemoveAt(index);
                // Each stock entry is a new object holding the copied fields, so changing it
                // leaves the table row alone; Equip is copied as a reference, and any field not
                // listed starts at its default.
                StoreItemList.Add(new NormalStoreItemSaveData { ID = row.ID, RewardType = row.RewardType, RewardID = row.RewardID, Value = row.Value, Price = row.Price, UsedItemType = row.UsedItemType, Equip = row.Equip });
            }
        }

        public void SaveCommonStoreData()
        {
            List<NormalStoreItemSaveData> list;
            SaveCommonStoreData(out list);
            Singleton<ServerDataManager>.Instance.SaveCommonStoreData(list);
        }

        /// <summary>只存本地，把存档交给调用者上传。</summary>
        public void SaveCommonStoreData(out List<NormalStoreItemSaveData> list)
        {
            // The out list is StoreItemList itself, not a copy.
            list = StoreItemList;
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_CommonStoreData", list);
        }

        public void LoadCommonSotreData()
        {
            // With no local save the current list is kept.
            StoreItemList = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroDataList<NormalStoreItemSaveData>("_CommonStoreData") ?? StoreItemList;
        }

        public void LoadStoreServerData(JsonData json)
        {
            JsonData data = json["commonStoreData"];
            if (data != null)
            {
                StoreItemList = JsonHelper.JsonToClasses<NormalStoreItemSaveData>(data["StoreItemData"].ToString());
            }
        }
    }
}
