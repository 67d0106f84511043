/*
 * A first-purchase activity built from its table row through the base class; only its source label
 * is set here.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 首购有礼：由首购表第一行建立，奖励列表由 EDActivityManager 填入（每行一个奖励）。
    /// </summary>
    public class FirstBuyActivityInfo : BaseActivityInfo
    {
        public FirstBuyActivityInfo(EDActivityData data) : base(data)
        {
            activitySource = "首购有礼";
        }
    }
}
