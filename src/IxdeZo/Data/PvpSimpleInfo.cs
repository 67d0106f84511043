/*
 * Holds one hero's row on a ranking board as plain public fields, filled once through the
 * constructor and then read by whatever displays the board.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 排行榜上的一个英雄（战力、关卡、积分榜）。Only the rank of the board it came from is filled.
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class PvpSimpleInfo
    {
        public string HeroUUID;
        public int Power;
        public string Name;
        public HeroType HeroType;
        public int CurLevel;
        /// <summary>
        /// PvpRank is set by the constructor, unlike the three board ranks below it.
        /// </summary>
        public int PvpRank;
        public int CardType;
        public int Privilege;
        public int UpgradeLevel;
        public int CurMaxStage;
        public int BonusScore;
        public int PowerRank;
        public int StageRank;
        public int BonusRank;

        /// <summary>
        /// Copies the eleven arguments in order; PowerRank, StageRank and BonusRank are not
        /// parameters, so they stay 0 until assigned after construction.
        /// </summary>
        public PvpSimpleInfo(string heroUUID, int power, string name, HeroType heroType, int curLevel, int pvpRank, int cardType, int privilege, int upgradeLevel, int curMaxStage, int bonusScore)
        {
            HeroUUID = heroUUID;
            Power = power;
            Name = name;
            HeroType = heroType;
            CurLevel = curLevel;
            PvpRank = pvpRank;
            CardType = cardType;
            Privilege = privilege;
            UpgradeLevel = upgradeLevel;
            CurMaxStage = curMaxStage;
            BonusScore = bonusScore;
        }
    }
}
