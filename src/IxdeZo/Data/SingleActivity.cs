namespace IxdeZo.Data
{
    /// <summary>
    /// 服务器下发的一个活动（needRefreshCommonData 的 activityKey.activityKey 数组的一项）。
    /// BeginDate and EndDate are "yyyy-MM-dd HH:mm:ss" server times.
    /// </summary>
    public class SingleActivity
    {
        public string ButtonName;
        public string ActivityName;
        public string BeginDate;
        public string EndDate;
        public float DiscountValue;
        public int ActivityVersion;
    }
}
