namespace IxdeZo.Role
{
    /// <summary>
    /// Named only by the xLua hotfix delegates.
    /// </summary>
    public class RoleCpt
    {
    }
}
