using System;
using IxdeZo.AB;
using FensaVel.UI;
using UnityEngine;
using XLua;

namespace IxdeZo.Lua
{
    // 虚拟机管理器, 用于lua脚本的执行管理
    public class LuaBehavManager : MonoSingleton<LuaBehavManager>
    {
        /// <summary>
        /// One Lua environment shared by every window and data call; it stays null until OnInit
        /// runs.
        /// </summary>
        public LuaEnv SharedLuaEnv;

        protected override void OnInit()
        {
            base.OnInit();

            SharedLuaEnv = new LuaEnv();

            // Registers rapidjson as a built-in so scripts can require it without a file on disk.
            SharedLuaEnv.AddBuildin("rapidjson", XLua.LuaDLL.Lua.LoadRapidJson);

            // Custom loader consulted by require, so module names resolve to assets in the bundle.
            SharedLuaEnv.AddLoader(ResourceLoader);
        }

        public void RunLua()
        {
            SharedLuaEnv.DoString("require 'Main'");
        }

        public void ReloadLuaScripts()
        {
            // Cached window delegates are cleared first so they are rebuilt after the scripts
            // reload.
            MMUIManager.Instance.ClearAllLuaDelegate();

            Action reloadAll = SharedLuaEnv.Global.Get<Action>("ReloadAll");
            if (reloadAll != null)
            {
                reloadAll();
            }

            Debug.Log("reload lua scripts success");
        }

        private void Update()
        {
            if (SharedLuaEnv != null)
            {
                // Tick lets the environment release C# objects that Lua no longer references.
                SharedLuaEnv.Tick();
            }
        }

        private void OnDestroy()
        {
            // The environment refuses to close while C# holds delegates of its functions, so the
            // cached window and data delegates are released first.
            MMUIManager.Instance.ClearAllLuaDelegate();
            LuaDataManager.Instance.ClearLuaDelegate();
            SharedLuaEnv.Dispose();
        }

        private byte[] ResourceLoader(ref string fileName)
        {
            // The name passed to require is used as the asset name unchanged. A name with no asset
            // gives null, so require goes on to the next loader.
            var asset = AssetBundleManager.Instance.AssetBundleData.LoadAsset<TextAsset>(fileName);

            return asset == null ? null : asset.bytes;
        }
    }
}
