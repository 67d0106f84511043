/*
 * Holds the current hero's achievement, daily and chest task records, plus a red-dot flag for
 * newly finished tasks. Save writes the three lists under separate local keys and sends them
 * together to the server. Load and LoadServerSaveData replace them, and the server path takes all
 * three from one taskData block. RefreshData only clears the flag, so it must run before the task
 * refreshes that set it again.
 */
using System.Collections.Generic;
using LitJson;

namespace IxdeZo.Data
{
    /// <summary>
    /// 任务：成就、每日、宝箱任务的进度和领取记录（存本地并上传 "taskData"），以及"有新完成任务"的红点。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class EDTaskManager : Singleton<EDTaskManager>
    {
        public List<AchievementTaskSaveData> AchievementList = new List<AchievementTaskSaveData>();
        public List<DailyTaskSaveData> DailyList = new List<DailyTaskSaveData>();
        public List<ChestTaskSaveData> ChestList = new List<ChestTaskSaveData>();

        /// <summary>有任务新完成（未领取）时为 true，任务刷新进度时置上。</summary>
        public bool NewFinishTask;

        public override void InitNewHeroData()
        {
            AchievementList = new List<AchievementTaskSaveData>();
            DailyList = new List<DailyTaskSaveData>();
            ChestList = new List<ChestTaskSaveData>();
            // A new hero starts with empty lists and no red dot.
            NewFinishTask = false;
        }

        /// <summary>
        /// 重新统计红点：先清掉，随后各任务（七日任务等）刷新进度时，已完成的会再置上。
        /// </summary>
        public void RefreshData()
        {
            NewFinishTask = false;
        }

        public void Save()
        {
            LocalSaveDataManager save = SerializeSingleton<LocalSaveDataManager>.Instance;
            save.SaveHeroData("_AchievementTask", AchievementList);
            save.SaveHeroData("_DailyTask", DailyList);
            save.SaveHeroData("_ChestTask", ChestList);
            Singleton<ServerDataManager>.Instance.SaveTaskData(AchievementList, DailyList, ChestList);
        }

        public void Load()
        {
            LocalSaveDataManager save = SerializeSingleton<LocalSaveDataManager>.Instance;
            // Each list falls back separately, so a missing local key keeps that one list while
            // the others are replaced.
            AchievementList = save.LoadHeroDataList<AchievementTaskSaveData>("_AchievementTask") ?? AchievementList;
            DailyList = save.LoadHeroDataList<DailyTaskSaveData>("_DailyTask") ?? DailyList;
            ChestList = save.LoadHeroDataList<ChestTaskSaveData>("_ChestTask") ?? ChestList;
        }

        public void LoadServerSaveData(JsonData json)
        {
            JsonData data = json["taskData"];
            // When taskData is null all three lists stay as they were; otherwise it must hold the
            // Achievement, Daily and Chest keys.
            if (data != null)
            {
                AchievementList = JsonHelper.JsonToClasses<AchievementTaskSaveData>(data["Achievement"].ToString());
                DailyList = JsonHelper.JsonToClasses<DailyTaskSaveData>(data["Daily"].ToString());
                ChestList = JsonHelper.JsonToClasses<ChestTaskSaveData>(data["Chest"].ToString());
            }
        }
    }
}
