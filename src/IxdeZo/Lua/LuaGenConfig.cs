/*
 * Lists the types xLua must bridge: the types Lua scripts may call into, and the delegate type
 * that Lua functions may be converted to. It also adds two extension methods that Lua can call on
 * Hashtable and ObscuredInt values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using IxdeZo.Data;
using FensaVel.UI;
using UnityEngine;
using XLua;

namespace IxdeZo.Lua
{
    public static class LuaGenConfig
    {
        // 所有需要导出的类
        [LuaCallCSharp(GenFlag.No)]
        public static List<Type> CustomLuaCallCS = new List<Type>()
        {
            // Unity
            typeof(Component),
            typeof(GameObject),

            // NGUI
            typeof(UIWidget),
            typeof(UIButton),
            typeof(UITexture),
            typeof(UIEventListener),
            typeof(UIPanel),
            typeof(UILabel),
            typeof(UISprite),
            typeof(UIScrollView),
            typeof(SpringPanel),
            typeof(TweenPosition),
            typeof(TweenScale),

            // lua
            typeof(Hashtable),
            typeof(ObscuredInt),
        };

        // C#自动生成调用lua的函数
        [CSharpCallLua]
        public static List<Type> CustomCSCallLua = new List<Type>()
        {
            typeof(Predicate<ChestTaskInfo>),
        };
    }

    [LuaCallCSharp(GenFlag.No)]
    public static class LuaCallExtension
    {
        /// <summary>
        /// Returns the stored value, or null when the key is absent, so to Lua a stored null and a
        /// missing key look the same.
        /// </summary>
        public static object TryGetValue(this Hashtable hash, object key)
        {
            if (hash.ContainsKey(key))
            {
                return hash[key];
            }
            return null;
        }

        /// <summary>
        /// Uses ObscuredInt's implicit conversion to int so that Lua gets a plain number.
        /// </summary>
        public static int ToInt(this ObscuredInt obsInt)
        {
            return obsInt;
        }
    }
}
