/*
 * Marks the fund entry as ended once every fund tier has been claimed. It does this by scanning
 * the fund manager's tiers.
 */
namespace IxdeZo.Data
{
    using System.Collections.Generic;

    public class DevelopFundActivityInfo : ActivityInfo
    {
        public override bool IsEnd
        {
            get
            {
                foreach (KeyValuePair<int, DevelopFundInfo> pair in Singleton<DevelopFundManager>.Instance.AllDevelopFundInfo)
                {
                    if (!pair.Value.IsReceived.CBool())
                    {
                        return false;
                    }
                }
                // An empty fund dictionary also counts as ended.
                return true;
            }
        }
    }
}
