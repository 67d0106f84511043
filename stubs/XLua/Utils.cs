// Stand-in for the registration part of xLua's XLua.Utils, which a generated wrap's __Register calls:
// Begin*Register pushes four tables (object: metatable, methods, getters, setters; class: class
// table, its metatable, static getters, static setters), RegisterFunc/RegisterObject fill the one
// at the given index, End*Register builds __index/__newindex over them and pops them. Objects of
// the type pushed afterwards get this metatable instead of the reflection one; the class table is
// CS.<full type name>.
using System;
using KeraLua;
using KLua = KeraLua.Lua;

namespace XLua
{
    public static class Utils
    {
        public const int METHOD_IDX = -3;
        public const int GETTER_IDX = -2;
        public const int SETTER_IDX = -1;
        public const int CLS_IDX = -4;

        public static void BeginObjectRegister(Type type, IntPtr L, ObjectTranslator translator, int meta_count, int method_count,
            int getter_count, int setter_count, int type_id = -1)
        {
            KLua lua = KLua.FromIntPtr(L);
            lua.CreateTable(0, meta_count + 3);
            lua.CreateTable(0, method_count);
            lua.CreateTable(0, getter_count);
            lua.CreateTable(0, setter_count);
        }

        public static void RegisterFunc(IntPtr L, int idx, string name, LuaDLL.lua_CSFunction func)
        {
            KLua lua = KLua.FromIntPtr(L);
            idx = lua.AbsIndex(idx);
            ObjectTranslatorPool.Instance.Find(L).PushFunction(lua, func.Invoke);
            lua.SetField(idx, name);
        }

        // The wrap passes no fallback indexers (null): only the registered members are reachable.
        public static void EndObjectRegister(Type type, IntPtr L, ObjectTranslator translator, LuaDLL.lua_CSFunction csIndexer,
            LuaDLL.lua_CSFunction csNewIndexer, Type base_type, LuaDLL.lua_CSFunction arrayIndexer, LuaDLL.lua_CSFunction arrayNewIndexer)
        {
            KLua lua = KLua.FromIntPtr(L);
            int top = lua.GetTop();
            lua.RawGetInteger(LuaRegistry.Index, translator.Env.HelpersRef);
            lua.GetField(-1, "objmeta");
            for (int i = 3; i >= 0; i--) lua.PushCopy(top - i);
            lua.Call(4, 0);
            lua.Pop(1);
            translator.SetObjectMetaMethods(lua, top - 3);
            lua.PushCopy(top - 3);
            translator.SetTypeMeta(type, lua.Ref(LuaRegistry.Index));
            lua.SetTop(top - 4);
        }

        public static void BeginClassRegister(Type type, IntPtr L, LuaDLL.lua_CSFunction creator, int class_field_count,
            int static_getter_count, int static_setter_count)
        {
            KLua lua = KLua.FromIntPtr(L);
            lua.CreateTable(0, class_field_count);
            lua.CreateTable(0, 2);
            if (creator != null)
            {
                ObjectTranslatorPool.Instance.Find(L).PushFunction(lua, creator.Invoke);
                lua.SetField(-2, "__call");
            }
            lua.CreateTable(0, static_getter_count);
            lua.CreateTable(0, static_setter_count);
        }

        public static void RegisterObject(IntPtr L, ObjectTranslator translator, int idx, string name, object obj)
        {
            KLua lua = KLua.FromIntPtr(L);
            idx = lua.AbsIndex(idx);
            translator.Push(L, obj);
            lua.SetField(idx, name);
        }

        // Static members not registered by the wrap are still found by reflection (Instance of a Singleton).
        public static void EndClassRegister(Type type, IntPtr L, ObjectTranslator translator)
        {
            translator.FinishClass(KLua.FromIntPtr(L), type);
        }
    }
}
