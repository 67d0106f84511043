/*
 * Serializable privilege table row; PrivilegeManager.Privilege picks the row whose ID equals the
 * user's privilege level, or the last row when none does.
 */
using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 特权（VIP）表的一行：ID 是特权等级，其余是该等级每天可购买或刷新的次数。
    /// </summary>
    [Serializable]
    public class PrivilegeDataInfo
    {
        public int ID;
        public int DiamondPlateTime;
        public int StageRushBuyTime;
        public int DungeonStageRushBuyTime;
        public int PvpBuyTime;
        public int BlackStoreRefreshTime;
        public int GuildStoreRefreshTime;
        public int BuildTime;
        public int FastFightTime;
        public int PurchaseGoldTime;
    }
}
