/*
 * One table row for an artifact with four attribute slots. Each AttriN names a second-level
 * attribute, and ValueN gives its amount per level.
 */
using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 古物表的一行：通关 DungeonId 的副本解锁；四条属性，AttriN 是 SLAttri 名，ValueN 是每级的数值。
    /// </summary>
    [Serializable]
    public class ArtifactData
    {
        public int Id;
        public string Name;
        public int DungeonId;
        public string Attri1;
        public float Value1;
        public string Attri2;
        public float Value2;
        public string Attri3;
        public float Value3;
        public string Attri4;
        public float Value4;
    }
}
