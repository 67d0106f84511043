using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 装备展示等级表的一行：每 5 级一档，第 n 行（从 0 起）是 n*5 级的装备。EquipManager 只用行数
    /// 决定装备等级的上限。
    /// </summary>
    [Serializable]
    public class EquipDisplayData
    {
        public int Level;
    }
}
