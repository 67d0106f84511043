/*
 * Sells gold for diamonds, either one purchase or five at a time, limited by a daily purchase
 * count. Each purchase's diamond price comes from CommonData's tiered price table, indexed by how
 * many purchases have been made today. The gold amount comes from the offline-bonus table,
 * evaluated at a value that grows with lifetime purchases. BuyOnce and BuyFive check the remaining
 * daily count, then whether the diamond cost can be paid. They then add gold, advance the daily
 * counter, raise a "Data" event and show a reward popup.
 */
using UnityEngine;

namespace IxdeZo.Data
{
    [XLua.LuaCallCSharp]
    [XLua.Hotfix]
    public class PurchaseGoldManager :Singleton<PurchaseGoldManager>
    {
        public int BuyOncePrice
        {
            get
            {
                return (int)Singleton<CommonData>.Instance.GetTimesDiamondPrice(PurchaseTimesType.PurchaseGold, (int)Singleton<DailyDataManager>.Instance.PurchaseGoldTime_Num);
            }
        }

        public float RewardGoldOnce
        {
            get
            {
                // The lifetime purchase count is capped at 120, so the bonus argument ranges from
                // 180 to 300; for example, 50 purchases gives GetOfflineBonus(230).
                double effectiveNum = (int)Singleton<GameStatisticsData>.Instance.PurchaseGoldNum >= 120.0 ? 120.0 : (int)Singleton<GameStatisticsData>.Instance.PurchaseGoldNum;
                OfflineBonusInfo offlineBonus = Singleton<OfflineBonusManager>.Instance.GetOfflineBonus(this.BaseMin + effectiveNum);
                return offlineBonus.Gold;
            }
        }

        public int Buy5Price
        {
            get
            {
                int totalDiamond = 0;
                // Sums five consecutive tier prices starting at today's count. At count 3 it adds
                // the prices for 3, 4, 5, 6 and 7, so it equals the cost of five BuyOnce calls in
                // a row.
                int Time_Num = (int)Singleton<DailyDataManager>.Instance.PurchaseGoldTime_Num;
                for (int i = 0; i < 5; i++)
                {
                    totalDiamond += (int)Singleton<CommonData>.Instance.GetTimesDiamondPrice(PurchaseTimesType.PurchaseGold,Time_Num);
                    Time_Num = Time_Num + 1;
                }
                return totalDiamond;
            }
        }

        public double BaseMin
        {
            get
            {
                return 180.0;
            }
        }

        public void BuyOnce()
        {
            if ((int)Singleton<DailyDataManager>.Instance.LeftPurchaseGoldTime <= 0)
            {
                MessageHelper.ShowTimesUsedUpMessage(PurchaseTimesType.PurchaseGold);
            }
            else if (RewardHelper.IsCostAvailable(UsedItemType.Diamond, this.BuyOncePrice,"购买一次金币", ChuJianDataLog.ConsumeChangeType.PurchaseGoldOnce))
            {
                // Gold is truncated to int before it is added, so the amount credited and the
                // amount shown in the popup are the same.
                int gold = (int)RewardGoldOnce;

                HeroInfo curHero = User.Me.CurHero;
                curHero.Gold = ((float)curHero.Gold + gold);

                // Advancing the counter after payment makes the next BuyOncePrice use the
                // following tier.
                Singleton<DailyDataManager>.Instance.PurchaseGoldTime_Num = Singleton<DailyDataManager>.Instance.PurchaseGoldTime_Num + 1;
                Singleton<MessageManager>.Instance.CastEvent("Data", null, null, "buyGoldOnce");
                CommonRewardData item = new CommonRewardData(CommonRewardType.Gold, gold);
                RewardHelper.ShowCommonRewardPopup(new CommonRewardData[] { item });
            }
        }

        public void BuyFive()
        {
            if ((int)Singleton<DailyDataManager>.Instance.LeftPurchaseGoldTime < 5)
            {
                MessageHelper.ShowTimesUsedUpMessage(PurchaseTimesType.PurchaseGold);
            }
            else if (RewardHelper.IsCostAvailable(UsedItemType.Diamond, this.Buy5Price,"购买五次金币",  ChuJianDataLog.ConsumeChangeType.PurchaseGoldFifth))
            {
                int totalGold = 0;
                for (int i = 0; i < 5; i++)
                {
                    float goldOnce = RewardGoldOnce;
                    totalGold += (int)goldOnce;
                    HeroInfo curHero = User.Me.CurHero;
                    curHero.Gold = ((float)curHero.Gold + goldOnce);
                    // The daily counter advances inside the loop, one step per purchase, matching
                    // the five tiers that Buy5Price charged.
                    Singleton<DailyDataManager>.Instance.PurchaseGoldTime_Num = Singleton<DailyDataManager>.Instance.PurchaseGoldTime_Num + 1;
                }
                Singleton<MessageManager>.Instance.CastEvent("Data", null, null, "buyGoldFive");
                CommonRewardData item = new CommonRewardData(CommonRewardType.Gold, totalGold);
                RewardHelper.ShowCommonRewardPopup(new CommonRewardData[] { item });
            }
        }
    }
}
