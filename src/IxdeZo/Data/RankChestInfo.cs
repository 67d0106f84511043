/*
 * Builds a score-chest activity from an EDActivityData row through BaseActivityInfo, then sets
 * activitySource to the rank-chest label.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 分数宝箱：进度（战力或活动积分）达到 TargetValue 可领奖。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class RankChestInfo : BaseActivityInfo
    {
        public RankChestInfo(EDActivityData data) : base(data)
        {
            activitySource = "排行宝箱";
        }
    }
}
