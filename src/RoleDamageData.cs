/// <summary>
/// Named only by the xLua hotfix delegates, which pass it by value (class parameters there are
/// typed object), so it is a struct.
/// </summary>
public struct RoleDamageData
{
}
