using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 技能存档: only the level and the selected flag; the rest comes back from SkillData by ID.
    /// </summary>
    [Serializable]
    public class SkillSaveData
    {
        public int ID;
        public int CurrentLevel;
        public bool IsSelect;
    }
}
