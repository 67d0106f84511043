// Stand-in for xLua's LuaEnv: one Lua 5.4 state from the KeraLua package (native Lua shipped in the
// package). It runs chunks (DoString), finds modules for require through package.preload (the
// built-ins of AddBuildin) and the custom loaders (AddLoader), exposes the globals as a LuaTable,
// gives Lua a CS table for static access to C# types, and registers the generated wraps
// (XLua.CSObjectWrap.*Wrap.__Register) when it starts, as xLua's generated initer does.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using KeraLua;
using KLua = KeraLua.Lua;

namespace XLua
{
    public class LuaException : Exception
    {
        public LuaException(string message) : base(message) { }
    }

    public class LuaEnv : IDisposable
    {
        // The loader may rewrite the name; null means "not found here".
        public delegate byte[] CustomLoader(ref string filepath);

        internal readonly KLua L;
        internal readonly ObjectTranslator Translator;
        internal readonly int HelpersRef;
        internal bool Disposed;
        // References of LuaTable/LuaFunction objects collected by .NET, released by Tick.
        internal readonly ConcurrentQueue<int> RefsToRelease = new ConcurrentQueue<int>();
        private readonly List<CustomLoader> loaders = new List<CustomLoader>();
        // Every delegate made from a Lua function, weakly held: Dispose refuses while one is still reachable.
        internal readonly List<WeakReference> Delegates = new List<WeakReference>();

        public LuaTable Global { get; private set; }

        // Helpers written in Lua. wrap raises the error a C# function returns (ERR, message).
        private const string Prelude = @"
local ERR = {}
local error, select, type, rawequal, rawset, setmetatable, gmatch = error, select, type, rawequal, rawset, setmetatable, string.gmatch
local function check(...)
  if rawequal((...), ERR) then error(select(2, ...), 0) end
  return ...
end
local H = { ERR = ERR, traceback = debug.traceback }
function H.wrap(f) return function(...) return check(f(...)) end end
function H.get(t, key, path)
  if not path then return t[key] end
  for k in gmatch(key, '[^%.]+') do
    if type(t) ~= 'table' then return nil end
    t = t[k]
  end
  return t
end
function H.objmeta(mt, methods, getters, setters)
  mt.__index = function(o, k)
    local m = methods[k]
    if m ~= nil then return m end
    local g = getters[k]
    if g ~= nil then return g(o) end
  end
  mt.__newindex = function(o, k, v)
    local s = setters[k]
    if s == nil then error('no settable member ' .. tostring(k), 2) end
    s(o, v)
  end
end
function H.clsmeta(cls, meta, getters, setters, index, newindex)
  meta.__index = function(t, k)
    local g = getters[k]
    if g ~= nil then return g() end
    return index(t, k)
  end
  meta.__newindex = function(t, k, v)
    local s = setters[k]
    if s ~= nil then s(v) else newindex(t, k, v) end
  end
  setmetatable(cls, meta)
end
function H.setup(searcher, findcls)
  table.insert(package.searchers, 2, searcher)
  local function ns(path)
    return setmetatable({}, { __index = function(t, k)
      local full = path and (path .. '.' .. k) or k
      local v = findcls(full) or ns(full)
      rawset(t, k, v)
      return v
    end })
  end
  CS = ns(nil)
  function typeof(cls) return cls.UnderlyingSystemType end
end
return H";

        public LuaEnv()
        {
            L = new KLua(true) { Encoding = Encoding.UTF8 };
            Translator = new ObjectTranslator(this);
            ObjectTranslatorPool.Instance.Add(L.Handle, Translator);
            if (L.LoadString(Prelude, "@xlua_prelude") != LuaStatus.OK || L.PCall(0, 1, 0) != LuaStatus.OK)
                throw new LuaException(L.ToString(-1, false));
            HelpersRef = L.Ref(LuaRegistry.Index);
            Translator.Init(L);

            L.RawGetInteger(LuaRegistry.Index, HelpersRef);
            L.GetField(-1, "setup");
            Translator.PushFunction(L, Search);
            Translator.PushFunction(L, Translator.FindClass);
            L.Call(2, 0);
            L.Pop(1);

            L.PushGlobalTable();
            Global = new LuaTable(this, L.Ref(LuaRegistry.Index));

            // The generated wraps of this assembly (xLua lists them in XLua_Gen_Initer).
            foreach (Type t in typeof(LuaEnv).Assembly.GetTypes())
            {
                MethodInfo register = t.Namespace == "XLua.CSObjectWrap" ? t.GetMethod("__Register", new[] { typeof(IntPtr) }) : null;
                if (register != null && register.IsStatic) register.Invoke(null, new object[] { L.Handle });
            }
        }

        // A module that require finds before the loaders (package.preload); initer pushes the module and returns 1.
        public void AddBuildin(string name, LuaDLL.lua_CSFunction initer)
        {
            L.GetGlobal("package");
            L.GetField(-1, "preload");
            Translator.PushFunction(L, initer.Invoke);
            L.SetField(-2, name);
            L.Pop(2);
        }

        public void AddLoader(CustomLoader loader)
        {
            loaders.Add(loader);
        }

        // The searcher put second in package.searchers: asks the loaders in order.
        private int Search(IntPtr state)
        {
            KLua lua = KLua.FromIntPtr(state);
            string name = lua.ToString(1, false);
            foreach (CustomLoader loader in loaders)
            {
                string path = name;
                byte[] bytes = loader(ref path);
                if (bytes == null) continue;
                if (lua.LoadBuffer(bytes, "@" + path) != LuaStatus.OK)
                    return LuaDLL.Lua.luaL_error(state, "error loading module " + name + " from CustomLoader, " + lua.ToString(-1, false));
                return 1;
            }
            lua.PushString("no such file '" + name + "' in CustomLoaders!");
            return 1;
        }

        public object[] DoString(string chunk)
        {
            int top = BeginCall();
            if (L.LoadString(chunk, "chunk") != LuaStatus.OK)
            {
                string message = L.ToString(-1, false);
                L.SetTop(top);
                throw new LuaException(message);
            }
            EndCall(top, 0, -1);
            return Results(top);
        }

        // Pushes the message handler; the function and its arguments go above it.
        internal int BeginCall()
        {
            int top = L.GetTop();
            L.RawGetInteger(LuaRegistry.Index, HelpersRef);
            L.GetField(-1, "traceback");
            L.Remove(-2);
            return top;
        }

        internal void EndCall(int top, int nargs, int nresults)
        {
            if (L.PCall(nargs, nresults, top + 1) == LuaStatus.OK) return;
            string message = L.ToString(-1, false);
            L.SetTop(top);
            throw new LuaException(message);
        }

        internal object[] Results(int top)
        {
            object[] results = new object[L.GetTop() - top - 1];
            for (int i = 0; i < results.Length; i++) results[i] = Translator.GetObject(L.Handle, top + 2 + i, typeof(object));
            L.SetTop(top);
            return results;
        }

        // Releases the Lua references of C# objects that .NET has collected.
        public void Tick()
        {
            int reference;
            while (RefsToRelease.TryDequeue(out reference)) L.Unref(LuaRegistry.Index, reference);
        }

        // Like xLua, refuses (and keeps the state open) while C# still holds a delegate of a Lua function.
        public void Dispose()
        {
            if (Disposed) return;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            if (Delegates.Exists(d => d.IsAlive))
                throw new InvalidOperationException("a delegate of a Lua function is still held; release it before disposing the LuaEnv");
            Disposed = true;
            IntPtr handle = L.Handle;
            L.Close();  // runs the __gc of the remaining userdata, which still need the translator
            ObjectTranslatorPool.Instance.Remove(handle);
        }
    }
}
