/*
 * Activity entry with no version of its own: reads and writes of ActivityVersion pass straight
 * through to the TimeLimitedGiftManager singleton.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 额度不足特惠入口（btn_privilegePlate）；版本号存在 TimeLimitedGiftManager 上。
    /// </summary>
    public class DiamondPlateInfo : ActivityInfo
    {
        public override int ActivityVersion
        {
            get { return Singleton<TimeLimitedGiftManager>.Instance.DiamondPlateVersion; }
            set { Singleton<TimeLimitedGiftManager>.Instance.DiamondPlateVersion = value; }
        }
    }
}
