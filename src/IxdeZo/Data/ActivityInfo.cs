using System;
using System.Globalization;

namespace IxdeZo.Data
{
    /// <summary>
    /// 活动入口（按钮）。Managers register their entries under fixed button names with a reset
    /// callback; the server's activity list sets the time window, name and discount, and a higher
    /// server version calls ResetData once.
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public class ActivityInfo
    {
        public string ButtonName;
        public string ActivityName;
        public DateTime BeginDate;
        public DateTime EndDate;
        /// <summary>折扣活动的折扣（0.7 即七折）</summary>
        public float DiscountValue;
        /// <summary>版本升高时由 ResetData 调用，重置该活动的进度</summary>
        public Action ResetDataCallBack;

        private int activityVersion;

        public ActivityInfo()
        {
        }

        public ActivityInfo(SingleActivity data)
        {
            ButtonName = data.ButtonName;
            ActivityName = data.ActivityName;
            BeginDate = DateTime.Parse(data.BeginDate, CultureInfo.InvariantCulture);
            EndDate = DateTime.Parse(data.EndDate, CultureInfo.InvariantCulture);
            DiscountValue = data.DiscountValue;
            activityVersion = data.ActivityVersion;
        }

        /// <summary>本地记住的活动版本；各管理器的入口改为读写自己保存的版本号</summary>
        public virtual int ActivityVersion
        {
            get { return activityVersion; }
            set { activityVersion = value; }
        }

        /// <summary>服务器时间在活动时间内（含两端）</summary>
        public bool IsInTime
        {
            get
            {
                DateTime now = ServerManager.Instance.CurrentServerTime;
                return now >= BeginDate && now <= EndDate;
            }
        }

        /// <summary>活动内容是否已全部完成（完成后不再显示）</summary>
        public virtual bool IsEnd
        {
            get { return false; }
        }

        public void ResetData()
        {
            if (ResetDataCallBack != null)
            {
                ResetDataCallBack();
            }
        }
    }
}
