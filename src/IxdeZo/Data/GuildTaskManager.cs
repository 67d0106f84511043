/*
 * Tracks guild task progress as three pieces of state: common counters, a list of current task
 * records and a list of finished ones. The counters and the lists are saved and loaded separately.
 * Each save writes local hero keys and then the server, and each local load keeps the existing
 * object when nothing is stored. RefreshData moves claimed tasks out of the current list and
 * persists both lists. InitNewHeroData gives empty counters and lists before anything is loaded.
 */
using System.Collections.Generic;
using LitJson;

namespace IxdeZo.Data
{
    /// <summary>
    /// 公会任务：今日完成次数和累计贡献（"guildTaskCommonData"），进行中和已完成的任务列表（"guildTaskListData"）。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class GuildTaskManager : Singleton<GuildTaskManager>
    {
        public GuildTaskCommonSaveData CommonData = new GuildTaskCommonSaveData();
        public List<GuildTaskSaveData> CurrentTaskList = new List<GuildTaskSaveData>();
        public List<GuildTaskSaveData> FinishTaskList = new List<GuildTaskSaveData>();

        public override void InitNewHeroData()
        {
            CommonData = new GuildTaskCommonSaveData();
            CurrentTaskList = new List<GuildTaskSaveData>();
            FinishTaskList = new List<GuildTaskSaveData>();
        }

        /// <summary>
        /// 已领取奖励的任务从进行中移到已完成。
        /// </summary>
        public void RefreshData()
        {
            // Claimed tasks are gathered before removal, so the same records are appended to the
            // finished list. With none claimed, nothing changes and nothing is saved.
            List<GuildTaskSaveData> received = CurrentTaskList.FindAll(t => t.IsReceived);
            if (received.Count > 0)
            {
                CurrentTaskList.RemoveAll(t => t.IsReceived);
                FinishTaskList.AddRange(received);
                // Only the two lists are saved here; the common counters wait for Save.
                SaveTaskList();
            }
        }

        public void Save()
        {
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_GuildTaskCommon", CommonData);
            Singleton<ServerDataManager>.Instance.SaveGuildTaskData(CommonData);
        }

        public void SaveTaskList()
        {
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_GuildTaskCurrent", CurrentTaskList);
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_GuildTaskFinish", FinishTaskList);
            Singleton<ServerDataManager>.Instance.SaveGuildTaskList(CurrentTaskList, FinishTaskList);
        }

        public void Load()
        {
            // A null result from the local store keeps the current object, for example the fresh
            // one from InitNewHeroData.
            CommonData = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroData<GuildTaskCommonSaveData>("_GuildTaskCommon") ?? CommonData;
        }

        public void LoadTaskList()
        {
            CurrentTaskList = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroDataList<GuildTaskSaveData>("_GuildTaskCurrent") ?? CurrentTaskList;
            // Each list falls back on its own, so a missing key for one list does not clear the
            // other.
            FinishTaskList = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroDataList<GuildTaskSaveData>("_GuildTaskFinish") ?? FinishTaskList;
        }

        public void LoadServer(JsonData json)
        {
            JsonData data = json["guildTaskCommonData"];
            if (data != null)
            {
                // The counters are read from the GuildCommonData entry inside the server block and
                // replace the object as a whole.
                CommonData = JsonHelper.Deserialize<GuildTaskCommonSaveData>(data["GuildCommonData"].ToString());
            }
        }

        public void LoadListFromServer(JsonData json)
        {
            JsonData data = json["guildTaskListData"];
            if (data != null)
            {
                // Both lists are replaced outright by the server copies; no tasks are moved
                // between them here.
                CurrentTaskList = JsonHelper.JsonToClasses<GuildTaskSaveData>(data["CurrentData"].ToString());
                FinishTaskList = JsonHelper.JsonToClasses<GuildTaskSaveData>(data["FinishData"].ToString());
            }
        }
    }
}
