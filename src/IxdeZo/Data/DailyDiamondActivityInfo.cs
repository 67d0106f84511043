/*
 * Activity tier built from an activity row that only sets its source label to daily recharge.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 每日累计充值的一档：当天充值钻石达到 TargetValue 可领奖，每天重建。
    /// </summary>
    public class DailyDiamondActivityInfo : BaseActivityInfo
    {
        public DailyDiamondActivityInfo(EDActivityData data) : base(data)
        {
            activitySource = "每日充值";
        }
    }
}
