namespace IxdeZo.Data
{
    /// <summary>
    /// 技能类型 (SkillData.SkillType); pet skills are all Passive.
    /// </summary>
    public enum SkillType
    {
        Active,
        Passive,
        Combo,
    }
}
