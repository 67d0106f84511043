/*
 * Builds a runtime artifact from one of two sources. A table row gives level 1 with all four
 * attributes off. A save entry takes the fixed fields from ArtifactManager's table copy and only
 * level and switches from the save. GetCopy gives an instance with its own switch arrays,
 * GetFinalAttribute sums the active attributes scaled by level and doubling, and GetSaveData
 * writes back the saved fields. The four slots line up by index across AttriTypes, AttriValues and
 * both switch arrays.
 */
using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 古物（作战记录）：四条二级属性，激活后生效，翻倍后数值乘 2，数值随等级线性增长。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public class ArtifactInfo
    {
        public int Id { get; private set; }
        public string Name { get; private set; }
        public int DungeonId { get; private set; }
        public int Level { get; set; }
        public SLAttri[] AttriTypes { get; private set; }
        public float[] AttriValues { get; private set; }
        public bool[] IsActivateAttri { get; private set; }
        public bool[] IsDoubleAttri { get; private set; }

        /// <summary>表里的古物，1 级，四条属性都未激活</summary>
        public ArtifactInfo(ArtifactData data)
        {
            Id = data.Id;
            Name = data.Name;
            DungeonId = data.DungeonId;
            Level = 1;
            // Enum.Parse throws if a table name is not an SLAttri member, so a bad row fails here
            // at load.
            AttriTypes = new SLAttri[] { ParseAttri(data.Attri1), ParseAttri(data.Attri2), ParseAttri(data.Attri3), ParseAttri(data.Attri4) };
            AttriValues = new float[] { data.Value1, data.Value2, data.Value3, data.Value4 };
            IsActivateAttri = new bool[4];
            IsDoubleAttri = new bool[4];
        }

        /// <summary>存档只有 ID、等级和开关，属性从 ArtifactManager 的表取</summary>
        public ArtifactInfo(ArtifactSaveData data)
        {
            // The saved ID picks the table entry that supplies every field the save does not keep.
            ArtifactInfo baseInfo = Singleton<ArtifactManager>.Instance.GetArtifactById(data.Id);
            Id = baseInfo.Id;
            Name = baseInfo.Name;
            DungeonId = baseInfo.DungeonId;
            // These two arrays are shared with the table entry rather than copied.
            AttriTypes = baseInfo.AttriTypes;
            AttriValues = baseInfo.AttriValues;
            Level = data.Level;
            IsActivateAttri = new bool[] { data.IsActivateAttri1, data.IsActivateAttri2, data.IsActivateAttri3, data.IsActivateAttri4 };
            IsDoubleAttri = new bool[] { data.IsDoubleAttri1, data.IsDoubleAttri2, data.IsDoubleAttri3, data.IsDoubleAttri4 };
        }

        private static SLAttri ParseAttri(string name)
        {
            return (SLAttri)Enum.Parse(typeof(SLAttri), name);
        }

        /// <summary>一个独立的副本，解锁时放进英雄的古物列表</summary>
        public ArtifactInfo GetCopy()
        {
            // MemberwiseClone copies Level and the array references. The switch arrays are cloned
            // below so that toggling them on the copy leaves the table entry alone, while
            // AttriTypes and AttriValues stay shared.
            ArtifactInfo copy = (ArtifactInfo)MemberwiseClone();
            copy.IsActivateAttri = (bool[])IsActivateAttri.Clone();
            copy.IsDoubleAttri = (bool[])IsDoubleAttri.Clone();
            return copy;
        }

        /// <summary>
        /// Each active attribute gives value × level, twice that when doubled. Example: HP 20 per
        /// level at level 3, doubled, gives 120 HP.
        /// </summary>
        public SLAttribute GetFinalAttribute()
        {
            SLAttribute result = new SLAttribute();
            // Fixed at four slots, matching the arrays built by both constructors.
            for (int i = 0; i < 4; i++)
            {
                if (!IsActivateAttri[i])
                {
                    continue;
                }
                // For example, value 5 at level 4, not doubled, passes 20 for that slot's
                // attribute.
                result.AddAttriValue(AttriTypes[i], AttriValues[i] * Level * (IsDoubleAttri[i] ? 2f : 1f));
            }
            return result;
        }

        /// <summary>
        /// Copies the four switches slot by slot into the flat save fields. Name, DungeonId,
        /// AttriTypes and AttriValues are left out because loading takes them from the table.
        /// </summary>
        public ArtifactSaveData GetSaveData()
        {
            ArtifactSaveData data = new ArtifactSaveData();
            data.Id = Id;
            data.Level = Level;
            data.IsActivateAttri1 = IsActivateAttri[0];
            data.IsActivateAttri2 = IsActivateAttri[1];
            data.IsActivateAttri3 = IsActivateAttri[2];
            data.IsActivateAttri4 = IsActivateAttri[3];
            data.IsDoubleAttri1 = IsDoubleAttri[0];
            data.IsDoubleAttri2 = IsDoubleAttri[1];
            data.IsDoubleAttri3 = IsDoubleAttri[2];
            data.IsDoubleAttri4 = IsDoubleAttri[3];
            return data;
        }
    }
}
