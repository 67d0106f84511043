/// <summary>
/// 战斗方式：近战，远程
/// </summary>
public enum RoleFightMode
{
    Melee,
    Shoot,
}
