/*
 * A BaseActivityInfo built from the same row data, with its source label set to 累计充值.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 累计充值的一档：累计充值钻石达到 TargetValue 可领奖。
    /// </summary>
    public class PurchaseActivityInfo : BaseActivityInfo
    {
        public PurchaseActivityInfo(EDActivityData data) : base(data)
        {
            activitySource = "累计充值";
        }
    }
}
