using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 宠物升星表的一行：该品质（PetQualityType 名）的宠物升到 Star 星需要的碎片（1 星即获得宠物）。
    /// </summary>
    [Serializable]
    public class PetStarUpData
    {
        public int Star;
        public string Quality;
        public int FragNum;
    }
}
