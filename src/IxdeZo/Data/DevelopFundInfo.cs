/*
 * One fund reward tier. Its progress and completion count only after the fund is bought, and a
 * claim saves the whole fund state.
 */
namespace IxdeZo.Data
{
    public class DevelopFundInfo : BaseActivityInfo
    {
        public DevelopFundInfo(EDActivityData data) : base(data)
        {
        }

        public override string ActivitySource
        {
            get
            {
                return "成长基金";
            }
        }

        public override CodeStage.AntiCheat.ObscuredTypes.ObscuredInt CurrentValue
        {
            get
            {
                if (Singleton<DevelopFundManager>.Instance.IsFundPurchase.CBool())
                {
                    return base.CurrentValue;
                }
                // Before purchase, progress reads as zero, though the stored value still follows
                // the level set by the manager.
                return 0;
            }
        }

        public override CodeStage.AntiCheat.ObscuredTypes.ObscuredBool IsCompleted
        {
            get
            {
                return (base.IsCompleted.CBool() && Singleton<DevelopFundManager>.Instance.IsFundPurchase.CBool());
            }
        }

        public override void GetReward()
        {
            base.GetReward();
            // The save runs even when base.GetReward paid nothing, for example when the tier was
            // already received.
            Singleton<DevelopFundManager>.Instance.Save();
        }
    }
}
