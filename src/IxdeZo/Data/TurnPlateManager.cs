/*
 * Holds the turn-plate save record for the current hero. InitNewHeroData resets it, and Load or
 * LoadFromServer replaces it. Save writes the current object both to the local hero save under
 * "_PlateData" and to the server.
 */
using LitJson;

namespace IxdeZo.Data
{
    /// <summary>
    /// 转盘：剩余免费次数、累计次数、上次刷新时间，存本地并上传 "plateData"。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class TurnPlateManager : Singleton<TurnPlateManager>
    {
        public PlateRewardSaveData PlateData = new PlateRewardSaveData();

        public override void InitNewHeroData()
        {
            PlateData = new PlateRewardSaveData();
        }

        public void Save()
        {
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_PlateData", PlateData);
            Singleton<ServerDataManager>.Instance.SaveTurnPlateData(PlateData);
        }

        public void Load()
        {
            PlateRewardSaveData data = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroData<PlateRewardSaveData>("_PlateData");
            // When nothing is stored locally, PlateData keeps whatever it already holds, such as
            // the fresh object from InitNewHeroData.
            if (data != null)
            {
                PlateData = data;
            }
        }

        public void LoadFromServer(JsonData json)
        {
            JsonData data = json["plateData"];
            if (data != null)
            {
                // The nested "PlateData" value is turned into text with ToString and then parsed
                // as JSON into a new record.
                PlateData = JsonHelper.Deserialize<PlateRewardSaveData>(data["PlateData"].ToString());
            }
        }
    }
}
