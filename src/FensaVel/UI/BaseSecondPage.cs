namespace FensaVel.UI
{
    /// <summary>
    /// Named only by the xLua hotfix delegates.
    /// </summary>
    public class BaseSecondPage
    {
    }
}
