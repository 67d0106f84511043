using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 装备品质关联表的一行, keyed by the EquipColor name in ColorType.
    /// </summary>
    [Serializable]
    public class ColorRelateData
    {
        public string ColorType;
        public float RatioValue;        //品质属性系数
        public int MeltValue;           //熔炼所得熔炼值
        public float NewEquipChance;    //熔炼出新装备几率
    }
}
