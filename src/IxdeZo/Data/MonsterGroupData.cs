/*
 * Model names are split on commas, with no trimming.
 */
using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 怪物模型组表的一行：近战、远程怪物可用的模型名（逗号分隔），怪物随机取一个。
    /// </summary>
    [Serializable]
    public class MonsterGroupData
    {
        public int ID;
        public string MeleeGroup;
        public string ShootGroup;
    }
}
