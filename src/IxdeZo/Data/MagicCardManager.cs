/*
 * Keeps the hero's magic card records in one list. Save writes it locally and uploads it. Load and
 * LoadFromServer replace the list from the local save or from a server reply.
 */
using System.Collections.Generic;
using LitJson;

namespace IxdeZo.Data
{
    /// <summary>
    /// 魔卡（限时卡）：每张卡的到期时间和今日是否已领取，存本地并上传 "magicCardData"。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class MagicCardManager : Singleton<MagicCardManager>
    {
        public List<MagicCardSaveData> MagicCardList = new List<MagicCardSaveData>();

        public override void InitNewHeroData()
        {
            // A new list is made rather than clearing the old one.
            MagicCardList = new List<MagicCardSaveData>();
        }

        public void Save()
        {
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_MagicCardData", MagicCardList);
            Singleton<ServerDataManager>.Instance.SaveMagicCardData(MagicCardList);
        }

        public void Load()
        {
            List<MagicCardSaveData> list = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroDataList<MagicCardSaveData>("_MagicCardData");
            // With no local save the current list is kept.
            if (list != null)
            {
                MagicCardList = list;
            }
        }

        public void LoadFromServer(JsonData json)
        {
            JsonData data = json["magicCardData"];
            // A reply without this section leaves the list unchanged.
            if (data != null)
            {
                MagicCardList = JsonHelper.JsonToClasses<MagicCardSaveData>(data["MagicCardData"].ToString());
            }
        }
    }
}
