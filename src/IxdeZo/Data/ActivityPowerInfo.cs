/*
 * Holds one ranked hero's UUID, name and rank, all set by the constructor.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 活动战力榜上的一个英雄。
    /// </summary>
    public class ActivityPowerInfo
    {
        public string HeroUUID;
        public string Name;
        public int CurrentRank;

        public ActivityPowerInfo(string heroUUID, string name, int currentRank)
        {
            HeroUUID = heroUUID;
            Name = name;
            CurrentRank = currentRank;
        }
    }
}
