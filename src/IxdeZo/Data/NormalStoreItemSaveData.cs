using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 普通/服装商城的一个货位. RewardType is a CommonRewardType name and UsedItemType the currency;
    /// Equip holds the equipment for sale when RewardType is Equip.
    /// </summary>
    [Serializable]
    public class NormalStoreItemSaveData
    {
        public int ID;
        public string RewardType;
        public int RewardID;
        public int Value;
        public int Price;
        public string UsedItemType;
        public bool IsSold;
        public EquipSaveData Equip;
    }
}
