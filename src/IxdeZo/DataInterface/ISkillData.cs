namespace IxdeZo.DataInterface
{
    /// <summary>
    /// 技能数据 as the battle state (RoleSkillData) reads it; SkillInfo, PetSkillInfo,
    /// MonsterSkillInfo and PetAssistAttriInfo implement it.
    /// </summary>
    public interface ISkillData
    {
        int SkillID { get; }

        float SkillCD { get; }
    }
}
