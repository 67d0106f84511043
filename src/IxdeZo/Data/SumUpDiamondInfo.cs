/*
 * Exposes the cumulative top-up activity's version by reading and writing
 * TimeLimitedGiftManager.SumupDiamondVersion, so every instance shares one value.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 累计充值活动入口（btn_sumDiamond）；版本号存在 TimeLimitedGiftManager 上。
    /// </summary>
    public class SumUpDiamondInfo : ActivityInfo
    {
        public override int ActivityVersion
        {
            get { return Singleton<TimeLimitedGiftManager>.Instance.SumupDiamondVersion; }
            set { Singleton<TimeLimitedGiftManager>.Instance.SumupDiamondVersion = value; }
        }
    }
}
