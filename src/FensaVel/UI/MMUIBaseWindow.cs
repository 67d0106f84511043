using System.Collections;
using UnityEngine;

namespace FensaVel.UI
{
    /// <summary>
    /// 窗口基类。MMUIManager 第一次打开窗口时依次调用 LoadContent、OnInitialize，
    /// 之后每次打开调用 OnWindowOpen，关闭时调用 OnWindowClose。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class MMUIBaseWindow : MonoBehaviour
    {
        /// <summary>Window type and tap-outside closing, set in the window's view file.</summary>
        public UIWindowType WindowType;
        public bool EnableSpaceClose;

        /// <summary>Built by MMUIManager when the window is loaded.</summary>
        public MMUIWindowInfo WindowInfo { get; set; }

        /// <summary>
        /// True once OnWindowOpen has finished and until the window closes, so the guide and
        /// outside taps act only on a window that is fully open.
        /// </summary>
        public bool IsReadyForGuider { get; set; }

        /// <summary>查找子节点。</summary>
        public virtual void LoadContent()
        {
        }

        /// <summary>只在第一次打开时调用：绑定按钮和事件。</summary>
        public virtual void OnInitialize()
        {
        }

        /// <summary>每次打开时调用。</summary>
        public virtual void OnWindowOpen(Hashtable hash, MMUIWindowInfo windowInfoData)
        {
            WindowInfo = windowInfoData;
        }

        /// <summary>关闭（隐藏）之前调用。</summary>
        public virtual void OnWindowClose(Hashtable hash)
        {
        }

        /// <summary>窗口被销毁时由引擎调用。</summary>
        public virtual void OnDestroy()
        {
        }

        /// <summary>重置窗口状态（MMUIManager.ResetUIWindow，切换角色时）。</summary>
        public virtual void Reset()
        {
        }
    }
}
