namespace IxdeZo.DataInterface
{
    /// <summary>
    /// Named only by the xLua hotfix delegates.
    /// </summary>
    public interface IRoleManagerLogic
    {
    }
}
