namespace FensaVel.UI
{
    /// <summary>
    /// 窗口类型; PopUp windows may be closed by the space key.
    /// </summary>
    public enum UIWindowType
    {
        Normal,
        PopUp,
    }
}
