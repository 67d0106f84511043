/*
 * Save record holding shared activity counters and the first-buy claim flag.
 */
namespace IxdeZo.Data
{
    public class EDActivityCommonSaveData
    {
        public int ActivityDay;
        public bool IsFirstBuyGet;
        public int activityKey;
        public int CurrentPlateTime;
        public int SumDiamondTotalValue;
        public int SumDailyDiamond;
    }
}
