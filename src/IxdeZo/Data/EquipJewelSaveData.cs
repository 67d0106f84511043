using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 已镶嵌宝石存档: one entry of JewelManager.EquipedJewelList (jewel id -> count).
    /// </summary>
    [Serializable]
    public class EquipJewelSaveData
    {
        public int JewelId;
        public int Num;
    }
}
