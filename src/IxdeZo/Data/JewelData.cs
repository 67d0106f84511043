using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 普通宝石表的一行. JeweEffectlType (spelled as the table has it) is both a JewelEffectType and
    /// an FLAttri name.
    /// </summary>
    [Serializable]
    public class JewelData
    {
        public int Id;
        public string Name;
        public string Describe;
        public int Level;
        public float FinalValue;
        public string JeweEffectlType;
        public int JewelSkillId;
        public int Price;
        public int Power;
    }
}
