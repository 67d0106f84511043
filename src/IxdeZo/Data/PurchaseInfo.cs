/*
 * Wraps a diamond-pack row as a purchasable item whose amounts are held in anti-cheat obscured
 * ints. The constructor copies the row and builds display text. PurchaseManager refreshes
 * PurchaseTimes from server data, and TotalValue uses that count to choose between the
 * first-purchase bonus and the repeat bonus.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace IxdeZo.Data
{
    public class PurchaseInfo : PurchaseBaseInfo
    {
        public ObscuredInt FirstDiamond;
        public ObscuredInt BonusDiamond;

        public PurchaseManager.PurchaseCallBackHandler PurchaseFailCallBack;

        public PurchaseInfo(PurchaseData data)
        {
            this.PurchaseID = data.PurchaseID;
            this.Price = data.Price;
            this.RewardDiamond = data.RewardDiamond;
            this.BonusDiamond = data.BonusDiamond;
            this.FirstDiamond = data.FirstDiamond;
            this.ProductID = data.ProductID;
            this.PurchaseType = "Diamond";
            // The display name and description scale the configured values by 10; a Price of 6
            // gives a name beginning with "60".
            this.ProductName = ((int)Price * 10).ToString() + "钻石礼包";
            this.ProductDescribe = string.Format("内含{0}钻石及赠品", ((int)RewardDiamond*10).ToString());
            this.PurchaseSuccessCallBack = () =>
            {
                Singleton<MessageManager>.Instance.CastEvent("Data", null, this, "purchaseDiamond");
            };
        }

        public override ObscuredInt RewardDiamond { get; set; }

        public ObscuredInt TotalValue
        {
            get
            {
                // Before any purchase the first-purchase bonus is added, and afterwards the
                // regular bonus: reward 60, first 60 and bonus 6 give 120, then 66.
                ObscuredInt i = this.RewardDiamond + (this.PurchaseTimes <= 0 ? FirstDiamond : BonusDiamond);
                return i;
            }
        }

        public void RefreshPurchaseData(LitJson.JsonData psData)
        {
            this.PurchaseTimes = int.Parse(psData["PurchaseTimes"].ToString());
        }
    }
}
