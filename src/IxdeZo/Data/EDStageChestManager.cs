/*
 * Keeps the current hero's stage challenge chest records, each an id and whether it was received.
 * SaveStageChestData writes the list locally and hands it to the server manager. The two loads
 * replace it from local storage or from the edStageChestData block of a server reply, and
 * InitNewHeroData starts a new hero with an empty list.
 */
using System.Collections.Generic;
using LitJson;

namespace IxdeZo.Data
{
    /// <summary>
    /// 关卡挑战宝箱的领取记录，存本地并上传 "edStageChestData"。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class EDStageChestManager : Singleton<EDStageChestManager>
    {
        public List<EDStageChestInfoSaveData> StageChestList = new List<EDStageChestInfoSaveData>();

        public override void InitNewHeroData()
        {
            StageChestList = new List<EDStageChestInfoSaveData>();
        }

        public void SaveStageChestData()
        {
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_EDStageChestData", StageChestList);
            Singleton<ServerDataManager>.Instance.SaveStageChestData(StageChestList);
        }

        public void LoadStageChestData()
        {
            List<EDStageChestInfoSaveData> list = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroDataList<EDStageChestInfoSaveData>("_EDStageChestData");
            // A null local result leaves the current list in place, which for a new hero is the
            // empty list.
            if (list != null)
            {
                StageChestList = list;
            }
        }

        public void LoadStageChestDataFromServer(JsonData json)
        {
            JsonData data = json["edStageChestData"];
            // When the reply's edStageChestData is null, the list is not changed.
            if (data != null)
            {
                StageChestList = JsonHelper.JsonToClasses<EDStageChestInfoSaveData>(data["EDStageChestData"].ToString());
            }
        }
    }
}
