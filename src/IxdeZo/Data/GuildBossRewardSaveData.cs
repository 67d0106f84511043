using System;
using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 公会boss奖励领取记录. GuildRankPrizeRecord is the last rank prize taken (sent as text); the
    /// lists hold the ids of the damage and kill prizes taken.
    /// </summary>
    [Serializable]
    public class GuildBossRewardSaveData
    {
        public int GuildRankPrizeRecord;
        public List<int> BossTotalDamagePrizeRecordList = new List<int>();
        public List<int> BossKillPrizeRecordList = new List<int>();
    }
}
