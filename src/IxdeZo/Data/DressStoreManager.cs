/*
 * Holds the current hero's dress store listing and its last refresh time. Save writes both to
 * local hero storage and hands them to the server manager. The local and server loads replace
 * them. ReSetHeroData empties both, so a hero with no saved data starts with an empty store and no
 * refresh time.
 */
using System.Collections.Generic;
using LitJson;

namespace IxdeZo.Data
{
    /// <summary>
    /// 服装商城：上架的时装和售出状态、上次刷新时间，存本地并上传 "dressStoreData"。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class DressStoreManager : Singleton<DressStoreManager>
    {
        public List<NormalStoreItemSaveData> DressStoreList = new List<NormalStoreItemSaveData>();

        /// <summary>上次刷新时间（时间戳，秒）；空表示还没刷新过。</summary>
        public string LastRefreshTime = "";

        public override void InitNewHeroData()
        {
            ReSetHeroData();
        }

        /// <summary>换英雄时清空，之后读入该英雄的存档。</summary>
        public void ReSetHeroData()
        {
            DressStoreList = new List<NormalStoreItemSaveData>();
            LastRefreshTime = "";
        }

        public void Save()
        {
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_DressStoreData", DressStoreList);
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_DressStoreTime", LastRefreshTime);
            Singleton<ServerDataManager>.Instance.SaveDressStoreData(DressStoreList, LastRefreshTime);
        }

        public void LoadDressStoreData()
        {
            // A null result keeps the current value, so after a reset a hero with no local save
            // keeps an empty list and an empty time.
            DressStoreList = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroDataList<NormalStoreItemSaveData>("_DressStoreData") ?? DressStoreList;
            LastRefreshTime = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroData<string>("_DressStoreTime") ?? LastRefreshTime;
        }

        public void LoadDressStoreDataFromServer(JsonData json)
        {
            JsonData data = json["dressStoreData"];
            // A null dressStoreData block leaves the current list and time unchanged.
            if (data != null)
            {
                DressStoreList = JsonHelper.JsonToClasses<NormalStoreItemSaveData>(data["DressStoreData"].ToString());
                LastRefreshTime = data["LastRefreshTime"].ToString();
            }
        }
    }
}
