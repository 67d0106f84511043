using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 排名奖励的一行 (table rows and the server's "rankReward" objects). Rank is kept as text.
    /// </summary>
    [Serializable]
    public class RankRewardData
    {
        public int ID;
        public string Rank;
        public string RewardType;
        public int RewardId;
        public int RewardNum;
    }
}
