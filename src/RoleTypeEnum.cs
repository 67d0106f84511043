/// <summary>
/// 角色类型
/// </summary>
public enum RoleTypeEnum
{
    Hero,
    Monster,
}
