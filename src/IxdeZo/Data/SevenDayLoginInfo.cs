/*
 * Seven-day login entry whose version is stored in the gift manager. It ends once every login task
 * has been claimed.
 */
namespace IxdeZo.Data
{
    using CodeStage.AntiCheat.ObscuredTypes;
    using System.Collections.Generic;

    public class SevenDayLoginInfo : ActivityInfo
    {
        public override int ActivityVersion
        {
            get
            {
                // Reads and writes go straight to the gift manager, so this object keeps no
                // version of its own.
                return Singleton<TimeLimitedGiftManager>.Instance.SevenDayLoginVersion.CInt();
            }
            set
            {
                Singleton<TimeLimitedGiftManager>.Instance.SevenDayLoginVersion = value;
            }
        }

        public override bool IsEnd
        {
            get
            {
                foreach (KeyValuePair<int, EDActivityInfo> pair in Singleton<EDActivityManager>.Instance.SevenDayLogInActivityDic)
                {
                    if (!pair.Value.IsReceived.CBool())
                    {
                        return false;
                    }
                }
                // An empty login dictionary also counts as ended.
                return true;
            }
        }
    }
}
