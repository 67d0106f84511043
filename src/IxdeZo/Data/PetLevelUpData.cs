using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 宠物等级表的一行：升到 Level 级累计需要的经验（1 级为 0）。
    /// </summary>
    [Serializable]
    public class PetLevelUpData
    {
        public int Level;
        public int Exp;
    }
}
