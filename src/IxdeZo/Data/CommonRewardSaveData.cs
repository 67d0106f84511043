using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 通用奖励存档. RewardType is a CommonRewardType name; Equip holds the equipment of an Equip
    /// reward and stays null for the other kinds.
    /// </summary>
    [Serializable]
    public class CommonRewardSaveData
    {
        public string RewardType;
        public int RewardID;
        public int RewardNum;
        public EquipSaveData Equip;

        public CommonRewardSaveData()
        {
        }
    }
}
