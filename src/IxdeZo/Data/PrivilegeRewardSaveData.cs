using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 季卡奖励领取存档, one per privilege level.
    /// </summary>
    [Serializable]
    public class PrivilegeRewardSaveData
    {
        public int ID;
        public bool IsReceived;
    }
}
