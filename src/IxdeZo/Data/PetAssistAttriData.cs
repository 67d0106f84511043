using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 宠物辅助属性表的一行：1 级数值、每级增量和每级战力。SkillEffect is a RoleSkillEffect name
    /// (empty for none).
    /// </summary>
    [Serializable]
    public class PetAssistAttriData
    {
        public int AttriID;
        public string AttriName;
        public string SkillEffect;
        public float InitValue;
        public float DeltaValue;
        public int Power;
    }
}
