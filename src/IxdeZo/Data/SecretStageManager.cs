/*
 * Keeps the current hero's secret-stage state in two public fields and moves it between memory,
 * the local hero save and the server. InitNewHeroData resets both to empty, Load replaces them
 * from the local keys, LoadFromServer from the server payload, and Save writes both locally and
 * then hands them to ServerDataManager.
 */
using System.Collections.Generic;
using LitJson;

namespace IxdeZo.Data
{
    /// <summary>
    /// 秘境战（组队秘境）：今日次数，和每个秘境的星级、通关，存本地并上传 "teamSecretData"。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class SecretStageManager : Singleton<SecretStageManager>
    {
        public SecretStageSaveData CommonData = new SecretStageSaveData();
        public List<SecretSaveData> AllSecretList = new List<SecretSaveData>();

        public override void InitNewHeroData()
        {
            CommonData = new SecretStageSaveData();
            AllSecretList = new List<SecretSaveData>();
        }

        public void Save()
        {
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_TeamSecretData", CommonData);
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_AllTeamSecretData", AllSecretList);
            Singleton<ServerDataManager>.Instance.SaveTeamSecretData(CommonData, AllSecretList);
        }

        public void Load()
        {
            // A missing local save keeps the current value instead of nulling it; each field is
            // checked on its own.
            SecretStageSaveData data = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroData<SecretStageSaveData>("_TeamSecretData");
            if (data != null)
            {
                CommonData = data;
            }
            List<SecretSaveData> list = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroDataList<SecretSaveData>("_AllTeamSecretData");
            if (list != null)
            {
                AllSecretList = list;
            }
        }

        public void LoadFromServer(JsonData json)
        {
            JsonData data = json["teamSecretData"];
            // Only a non-null entry replaces both fields; its TeamSecretData and AllTeamSecretData
            // children are turned back into JSON text and parsed.
            if (data != null)
            {
                CommonData = JsonHelper.Deserialize<SecretStageSaveData>(data["TeamSecretData"].ToString());
                AllSecretList = JsonHelper.JsonToClasses<SecretSaveData>(data["AllTeamSecretData"].ToString());
            }
        }
    }
}
