using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 进阶中心存档 (local "_Upgrade", server "upgradeData"). cSData is the rebirth talent, read
    /// only while OnReborn is set.
    /// </summary>
    [Serializable]
    public class UpgradeSaveData
    {
        public int currentLevel;
        public bool OnReborn;
        public CommonRewardSaveData cSData;
    }
}
