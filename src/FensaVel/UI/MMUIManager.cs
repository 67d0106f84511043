using System.Collections;
using System.Collections.Generic;
using IxdeZo.Lua;
using UnityEngine;

namespace FensaVel.UI
{
    /// <summary>
    /// UI 管理器：按窗口名打开、关闭窗口。窗口界面是 Resources/UI/&lt;窗口名&gt;.prefab，
    /// 没有界面文件的窗口由 Lua 实现（UILuaBehavior，UIKeyName 即窗口名）。
    /// 所有窗口和等待提示都挂在场景物体 "UIRoot"（Resources/UIRoot.prefab，带 UICamera）下。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class MMUIManager : Singleton<MMUIManager>
    {
        /// <summary>The Resources folder that holds one view per window, named after the window.</summary>
        public const string WindowPath = "UI/";

        private Transform uiRoot;
        private readonly Dictionary<string, MMUIBaseWindow> windowDic = new Dictionary<string, MMUIBaseWindow>();
        private readonly Queue<KeyValuePair<string, Hashtable>> popupQueue = new Queue<KeyValuePair<string, Hashtable>>();
        /// <summary>The queued popup now showing; the next one opens when it closes.</summary>
        private string queuedPopupName;

        public MMUIManager()
        {
            // Created with the manager, so ServerManager's GameObject.Find("UIRoot") finds it.
            uiRoot = UIRoot;
        }

        public Transform UIRoot
        {
            get
            {
                if (uiRoot == null)
                {
                    var root = GameObject.Find("UIRoot");
                    uiRoot = (root != null ? root : Object.Instantiate(Resources.Load<GameObject>("UIRoot"))).transform;
                }
                return uiRoot;
            }
        }

        public void OpenWindow(string windowName)
        {
            OpenWindow(windowName, null);
        }

        /// <summary>
        /// Loads the window on its first open (LoadContent, then OnInitialize), shows it on top of
        /// the others and calls OnWindowOpen; an open window gets OnWindowOpen again.
        /// </summary>
        public void OpenWindow(string windowName, Hashtable hash)
        {
            MMUIBaseWindow window;
            if (!windowDic.TryGetValue(windowName, out window) || window == null)
            {
                window = LoadWindow(windowName);
            }
            window.gameObject.SetActive(true);
            window.transform.SetAsLastSibling();
            window.OnWindowOpen(hash, window.WindowInfo);
            window.IsReadyForGuider = true;
        }

        private MMUIBaseWindow LoadWindow(string windowName)
        {
            MMUIBaseWindow window;
            var prefab = Resources.Load(WindowPath + windowName) as GameObject;
            if (prefab != null)
            {
                window = Object.Instantiate(prefab, UIRoot).GetComponent<MMUIBaseWindow>();
            }
            else
            {
                var go = new GameObject(windowName);
                go.transform.SetParent(UIRoot, false);
                var luaWindow = go.AddComponent<UILuaBehavior>();
                luaWindow.UIKeyName = windowName;
                window = luaWindow;
            }
            window.gameObject.name = windowName;
            window.WindowInfo = new MMUIWindowInfo
            {
                WindowKeyName = windowName,
                WindowType = window.WindowType,
                EnableSpaceClose = window.EnableSpaceClose
            };
            windowDic[windowName] = window;
            window.LoadContent();
            window.OnInitialize();
            return window;
        }

        /// <summary>Calls OnWindowClose and hides the window; it stays loaded for the next open.</summary>
        public void CloseWindow(string windowName)
        {
            if (!IsWindowOpen(windowName))
            {
                return;
            }
            var window = windowDic[windowName];
            window.IsReadyForGuider = false;
            window.OnWindowClose(null);
            window.gameObject.SetActive(false);

            if (windowName == queuedPopupName)
            {
                queuedPopupName = null;
                OpenNextPopup();
            }
        }

        public bool IsWindowOpen(string windowName)
        {
            MMUIBaseWindow window;
            return windowDic.TryGetValue(windowName, out window) && window != null && window.gameObject.activeSelf;
        }

        /// <summary>
        /// Queues a popup: it opens now if no queued popup is showing, otherwise after the ones
        /// before it have closed.
        /// </summary>
        public void EnqueueNewPopup(string windowName, Hashtable hash)
        {
            popupQueue.Enqueue(new KeyValuePair<string, Hashtable>(windowName, hash));
            if (queuedPopupName == null)
            {
                OpenNextPopup();
            }
        }

        private void OpenNextPopup()
        {
            if (popupQueue.Count == 0)
            {
                return;
            }
            var next = popupQueue.Dequeue();
            queuedPopupName = next.Key;
            OpenWindow(next.Key, next.Value);
        }

        /// <summary>Drops the Lua functions every Lua window holds, so they bind again after a script reload.</summary>
        public void ClearAllLuaDelegate()
        {
            foreach (var window in windowDic.Values)
            {
                var luaWindow = window as UILuaBehavior;
                if (luaWindow != null)
                {
                    luaWindow.ClearLuaDelegate();
                }
            }
        }

        /// <summary>Resets every loaded window (LocalDataManager.ResetData, when the hero changes).</summary>
        public void ResetUIWindow()
        {
            foreach (var window in windowDic.Values)
            {
                if (window != null)
                {
                    window.Reset();
                }
            }
        }
    }
}
