/*
 * Runs a window's lifecycle through Lua: each hook calls the function of the same name (OnInit,
 * OnOpen, OnClose, OnDestroy, OnUpdate) in the Lua table whose path is UIKeyName. GenerateDelegate
 * looks up all five and sets geneDelegate, while ClearLuaDelegate drops them and clears the flag,
 * so the next OnWindowOpen fetches them again and reruns OnInit before OnOpen. Each hook runs the
 * base window logic first, and any Lua function that is absent is skipped.
 */
using System.Collections;
using FensaVel.UI;
using XLua;

namespace IxdeZo.Lua
{
    [LuaCallCSharp(GenFlag.No)]
    public class UILuaBehavior : MMUIBaseWindow
    {
        /// <summary>
        /// Path prefix of the Lua table: for example, "ShopWindow" gives "ShopWindow.OnOpen". It
        /// must be set before the delegates are generated.
        /// </summary>
        public string UIKeyName;

        /// <summary>
        /// True once the delegates have been fetched, and false again after ClearLuaDelegate.
        /// </summary>
        private bool geneDelegate = false;

        [CSharpCallLua]
        public delegate void UIOpenDelegate(Hashtable hash, MMUIWindowInfo windowInfoData);
        [CSharpCallLua]
        public delegate void UIVoidDelegate();

        private UIVoidDelegate onInit = null;
        private UIVoidDelegate onClose = null;
        private UIVoidDelegate onDestroy = null;
        private UIVoidDelegate onUpdate = null;
        private UIOpenDelegate onOpen = null;

        public override void LoadContent()
        {
            base.LoadContent();
        }

        public override void OnInitialize()
        {
            base.OnInitialize();

            // Fetches the delegates anew on every initialize, whatever geneDelegate says.
            GenerateDelegate();

            if (onInit != null)
            {
                onInit();
            }
        }

        public override void OnWindowOpen(Hashtable hash, MMUIWindowInfo windowInfoData)
        {
            base.OnWindowOpen(hash, windowInfoData);

            // Covers a window opened after ClearLuaDelegate, so Lua's OnInit runs again before
            // OnOpen.
            if (!geneDelegate)
            {
                GenerateDelegate();

                if (onInit != null)
                {
                    onInit();
                }
            }

            if (onOpen != null)
            {
                onOpen(hash, windowInfoData);
            }
        }

        public override void OnWindowClose(Hashtable hash)
        {
            base.OnWindowClose(hash);

            if (onClose != null)
            {
                onClose();
            }
        }

        public void ClearLuaDelegate()
        {
            onInit = null;
            onClose = null;
            onDestroy = null;
            onUpdate = null;
            onOpen = null;
            geneDelegate = false;
        }

        public void GenerateDelegate()
        {
            onInit = LuaBehavManager.Instance.SharedLuaEnv.Global.GetInPath<UIVoidDelegate>(UIKeyName + ".OnInit");
            onClose = LuaBehavManager.Instance.SharedLuaEnv.Global.GetInPath<UIVoidDelegate>(UIKeyName + ".OnClose");
            onDestroy = LuaBehavManager.Instance.SharedLuaEnv.Global.GetInPath<UIVoidDelegate>(UIKeyName + ".OnDestroy");
            onUpdate = LuaBehavManager.Instance.SharedLuaEnv.Global.GetInPath<UIVoidDelegate>(UIKeyName + ".OnUpdate");
            onOpen = LuaBehavManager.Instance.SharedLuaEnv.Global.GetInPath<UIOpenDelegate>(UIKeyName + ".OnOpen");

            geneDelegate = true;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (onDestroy != null)
            {
                onDestroy();
            }

            // A destroyed window is skipped by ClearAllLuaDelegate, so it releases its own.
            ClearLuaDelegate();
        }

        private void Update()
        {
            if (onUpdate != null)
            {
                onUpdate();
            }
        }
    }
}
