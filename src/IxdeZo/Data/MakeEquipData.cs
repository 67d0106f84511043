using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 锻造表的一行. Chance is a fraction; the rows' chances should add up to 1.
    /// </summary>
    [Serializable]
    public class MakeEquipData
    {
        public int ID;
        public int MeltValue;   //消耗熔炼值
        public string Color;
        public int ExtraLevel;
        public float Chance;
        public int DiamondPrice;
    }
}
