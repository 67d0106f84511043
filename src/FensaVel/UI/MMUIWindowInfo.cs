/*
 * Plain data that MMUIManager copies from a window when it loads, then passes back to that window
 * on each open.
 */
namespace FensaVel.UI
{
    /// <summary>
    /// 窗口信息：窗口名（打开和关闭都用它）、窗口类型、是否允许点击遮罩关闭。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class MMUIWindowInfo
    {
        public string WindowKeyName;
        public UIWindowType WindowType;
        public bool EnableSpaceClose;
    }
}
