using System;
using IxdeZo.AB;
using UnityEngine;
using XLua;

namespace IxdeZo.Lua
{
    /// <summary>
    /// Lets a Lua script hook Unity's per-frame Update and OnDestroy on any GameObject.
    /// </summary>
    [LuaCallCSharp(GenFlag.No)]
    public class LuaWithMono : MonoBehaviour
    {
        /// <summary>
        /// Assigned from Lua; while null, Update does nothing.
        /// </summary>
        public Action LuaOnUpdate;   // Update的Action
        public Action LuaOnDestroy;  // Destroy的Action

        // Update is called once per frame
        void Update()
        {
            if (LuaOnUpdate != null)
            {
                LuaOnUpdate();
            }
        }

        private void OnDestroy()
        {
            if (LuaOnDestroy != null)
            {
                LuaOnDestroy();
            }

            // Released, so the Lua environment can close while Lua still holds this object.
            LuaOnUpdate = null;
            LuaOnDestroy = null;
        }
    }
}
