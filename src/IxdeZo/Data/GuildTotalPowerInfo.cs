/*
 * One ranking row: the guild's identity and leader as text, and its level, total power and current
 * rank as integers.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 公会总战力榜上的一个公会（getGuildTotalPowerRank 的 JSON 对象，按字段名读入）。
    /// </summary>
    public class GuildTotalPowerInfo
    {
        public string GuildID;
        public string GuildName;
        public string LeaderName;
        public int GuildLevel;
        public int TotalPower;
        public int CurrentRank;
    }
}
