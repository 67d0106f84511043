/*
 * Moves the offline reward claim record between memory, the local hero save under
 * "_OfflineRewardData" and the server. Save writes the local copy and then uploads the same
 * object. Load falls back to a new, never-claimed record when the local save gives null.
 * LoadFromServer replaces the record only when the recovery JSON's "offlineRewardData" entry is
 * not null; otherwise the current record stays.
 */
using LitJson;

namespace IxdeZo.Data
{
    /// <summary>
    /// 离线奖励的领取记录（上次领取时间、今日领取次数），存本地并上传 "offlineRewardData"。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class OffLineRewardManager : Singleton<OffLineRewardManager>
    {
        public OffLineRewardSaveData RewardData = new OffLineRewardSaveData();

        public void Save()
        {
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_OfflineRewardData", RewardData);
            Singleton<ServerDataManager>.Instance.SaveOfflineRewardData(RewardData);
        }

        /// <summary>没有存档时是新记录（从未领取）。</summary>
        public void Load()
        {
            RewardData = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroData<OffLineRewardSaveData>("_OfflineRewardData") ?? new OffLineRewardSaveData();
        }

        public void LoadFromServer(JsonData json)
        {
            JsonData data = json["offlineRewardData"];
            if (data != null)
            {
                RewardData = JsonHelper.Deserialize<OffLineRewardSaveData>(data["OfflineRewardData"].ToString());
            }
        }
    }
}
