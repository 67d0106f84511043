namespace IxdeZo.Data
{
    /// <summary>
    /// Named only by the xLua hotfix delegates.
    /// </summary>
    public class GuildTaskInfo
    {
    }
}
