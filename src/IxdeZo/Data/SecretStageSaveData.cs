using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 秘境战通用存档 (server "teamSecretData".TeamSecretData).
    /// </summary>
    [Serializable]
    public class SecretStageSaveData
    {
        /// <summary>
        /// Both counts are 0 on a new record. Nothing in this class resets them.
        /// </summary>
        public int LeftChallengeTimes;  //今日剩余挑战次数
        public int BuyTimes;            //今日购买次数
    }
}
