/*
 * Serializable record of per-day counters, one int per feature. The Left fields hold remaining
 * free uses, and the _Num, Times and RefreshTime fields hold how often something was bought or
 * refreshed today.
 */
using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 每日重置数据存档 (local "DailyResetData", server "dailyResetData"): today's left and
    /// bought counts.
    /// </summary>
    [Serializable]
    public class DailyCommonSaveData
    {
        public int LeftStageRushTime;
        public int LeftDungeonStageRushTime;
        public int StageRushBuyTime_Num;
        public int DungeonStageRushBuyTime_Num;
        public int LeftPvpRushTime;
        public int PvpBuyTimes_Num;
        public int BlackStoreTimes_Num;
        public int BuildTime_Num;
        public int FastFightTime_Num;
        public int PurchaseGoldTime_Num;
        public int RefreshPetTime_num;
        public int PetDrawingOnceTimes;
        public int GuildTaskRefreshTimes;
        public int GuildStoreRefreshTime;
        public int DressStoreRefreshTime;
    }
}
