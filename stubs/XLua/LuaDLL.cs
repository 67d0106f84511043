// Stand-in for xLua's native API class XLua.LuaDLL.Lua: the few calls the generated wrap makes,
// over KeraLua, and the "rapidjson" built-in module (encode/decode of Lua values), written over
// System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using KeraLua;
using KLua = KeraLua.Lua;

namespace XLua.LuaDLL
{
    public static class Lua
    {
        public static int lua_gettop(IntPtr L) { return KLua.FromIntPtr(L).GetTop(); }

        public static void lua_pushboolean(IntPtr L, bool value) { KLua.FromIntPtr(L).PushBoolean(value); }

        public static void xlua_pushinteger(IntPtr L, int value) { KLua.FromIntPtr(L).PushInteger(value); }

        public static int xlua_tointeger(IntPtr L, int index) { return (int)KLua.FromIntPtr(L).ToInteger(index); }

        // Does not jump like the C call: it leaves the error sentinel and the message on the stack
        // for the calling function to return, and the Lua wrapper of that function raises the error.
        public static int luaL_error(IntPtr L, string message)
        {
            KLua lua = KLua.FromIntPtr(L);
            lua.RawGetInteger(LuaRegistry.Index, ObjectTranslatorPool.Instance.Find(L).Env.HelpersRef);
            lua.GetField(-1, "ERR");
            lua.Remove(-2);
            lua.PushString(message);
            return 2;
        }

        // Initer of the "rapidjson" module (LuaEnv.AddBuildin): pushes { encode, decode }.
        public static int LoadRapidJson(IntPtr L)
        {
            KLua lua = KLua.FromIntPtr(L);
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            lua.NewTable();
            translator.PushFunction(lua, JsonEncode);
            lua.SetField(-2, "encode");
            translator.PushFunction(lua, JsonDecode);
            lua.SetField(-2, "decode");
            return 1;
        }

        /// <summary>
        /// Reads only its first argument and always writes compact text with sorted object keys;
        /// the options table that lua-rapidjson's encode takes as a second argument (pretty,
        /// sort_keys) is not read.
        /// </summary>
        private static int JsonEncode(IntPtr L)
        {
            KLua lua = KLua.FromIntPtr(L);
            MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(lua, 1, writer);
            lua.PushBuffer(stream.ToArray());
            return 1;
        }

        // A table is an array when its keys are exactly 1..n (an empty one only when its
        // metatable says __jsontype = "array"); an object otherwise, with its keys sorted.
        private static void Write(KLua lua, int index, Utf8JsonWriter writer)
        {
            index = lua.AbsIndex(index);
            switch (lua.Type(index))
            {
                case LuaType.None:
                case LuaType.Nil: writer.WriteNullValue(); return;
                case LuaType.Boolean: writer.WriteBooleanValue(lua.ToBoolean(index)); return;
                case LuaType.Number:
                    if (lua.IsInteger(index)) writer.WriteNumberValue(lua.ToInteger(index));
                    else writer.WriteNumberValue(lua.ToNumber(index));
                    return;
                case LuaType.String: writer.WriteStringValue(lua.ToString(index, false)); return;
                case LuaType.Table: break;
                default: throw new InvalidOperationException("rapidjson cannot encode a " + lua.TypeName(index));
            }
            List<object> keys = new List<object>();
            lua.PushNil();
            while (lua.Next(index))
            {
                lua.Pop(1);
                keys.Add(lua.Type(-1) == LuaType.String ? lua.ToString(-1, false)
                    : lua.IsInteger(-1) ? (object)lua.ToInteger(-1)
                    : lua.Type(-1) == LuaType.Number ? (object)lua.ToNumber(-1)
                    : throw new InvalidOperationException("rapidjson cannot encode a " + lua.TypeName(-1) + " key"));
            }
            long length = lua.RawLen(index);
            bool isArray = keys.Count == length && keys.All(k => k is long);
            if (keys.Count == 0)
            {
                LuaType jsonType = lua.GetMetaField(index, "__jsontype");
                isArray = jsonType == LuaType.String && lua.ToString(-1, false) == "array";
                if (jsonType != LuaType.Nil) lua.Pop(1);
            }
            if (isArray)
            {
                writer.WriteStartArray();
                for (long i = 1; i <= length; i++)
                {
                    lua.RawGetInteger(index, i);
                    Write(lua, -1, writer);
                    lua.Pop(1);
                }
                writer.WriteEndArray();
                return;
            }
            writer.WriteStartObject();
            foreach (object key in keys.OrderBy(k => Convert.ToString(k, CultureInfo.InvariantCulture), StringComparer.Ordinal))
            {
                writer.WritePropertyName(Convert.ToString(key, CultureInfo.InvariantCulture));
                if (key is string s) lua.PushString(s);
                else if (key is long l) lua.PushInteger(l);
                else lua.PushNumber((double)key);
                lua.RawGet(index);
                Write(lua, -1, writer);
                lua.Pop(1);
            }
            writer.WriteEndObject();
        }

        // decode(text) gives the Lua value, or nil and the parse error.
        private static int JsonDecode(IntPtr L)
        {
            KLua lua = KLua.FromIntPtr(L);
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(lua.ToBuffer(1, false));
            }
            catch (JsonException e)
            {
                lua.PushNil();
                lua.PushString(e.Message);
                return 2;
            }
            using (doc) Read(lua, doc.RootElement);
            return 1;
        }

        private static void Read(KLua lua, JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    lua.NewTable();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        Read(lua, p.Value);
                        lua.SetField(-2, p.Name);
                    }
                    return;
                case JsonValueKind.Array:
                    // Decoded tables get no metatable, unlike lua-rapidjson, which marks them as
                    // arrays or objects, so an empty JSON array decoded here and encoded again
                    // comes out as {} (see Write).
                    lua.CreateTable(e.GetArrayLength(), 0);
                    int i = 0;
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        Read(lua, item);
                        lua.RawSetInteger(-2, ++i);
                    }
                    return;
                case JsonValueKind.String: lua.PushString(e.GetString()); return;
                case JsonValueKind.Number:
                    long n;
                    if (e.TryGetInt64(out n)) lua.PushInteger(n);
                    else lua.PushNumber(e.GetDouble());
                    return;
                case JsonValueKind.True: lua.PushBoolean(true); return;
                case JsonValueKind.False: lua.PushBoolean(false); return;
                // JSON null becomes nil, so it leaves a hole in an array or drops the key from an
                // object, where lua-rapidjson gives its rapidjson.null placeholder.
                default: lua.PushNil(); return;
            }
        }
    }
}
