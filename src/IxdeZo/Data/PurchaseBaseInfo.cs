/*
 * Abstract base for a purchasable product, holding its identifiers, price, purchase count and
 * success callback; PurchaseActivityManager adds Price to its totals on purchase messages.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using FensaVel;

namespace IxdeZo.Data
{
    public abstract class PurchaseBaseInfo
    {
        public int PurchaseID;
        public string PurchaseType;

        public ObscuredInt Price;
        public ObscuredInt PurchaseTimes;

        public string ProductID;

        public PurchaseManager.PurchaseCallBackHandler PurchaseSuccessCallBack;

        public string ProductName;
        public string ProductDescribe;

        protected PurchaseBaseInfo()
        {

        }

        public virtual ObscuredInt RewardDiamond { get; set; }

        /// <summary>
        /// Runs the callback only when one is set.
        /// </summary>
        public virtual void PurchaseSuccess()
        {
            if (PurchaseSuccessCallBack != null)
            {
                PurchaseSuccessCallBack.Invoke();
            }
        }
    }
}
