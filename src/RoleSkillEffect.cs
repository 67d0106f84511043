/// <summary>
/// 技能效果 (SkillData.RoleSkillType, PetSkillData.SkillEffect); a pet skill with no effect keeps None.
/// </summary>
public enum RoleSkillEffect
{
    None,
    Blink_Reporter,
    PureMind_Rabbit,
    Reborn_Frog,
}
