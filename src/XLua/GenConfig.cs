/*
 * xLua binding configuration: the types Lua may call, the types C# calls as Lua, and a blacklist
 * given as lists of strings.
 */
using System;
using System.Collections.Generic;
namespace XLua
{
    public interface GenConfig
    {
        List<Type> LuaCallCSharp { get; }
        List<Type> CSharpCallLua { get; }
        List<List<string>> BlackList { get; }
    }
    
    public enum GenFlag
    {
        No = 0,
        GCOptimize = 1,
    }
}
