/*
 * Lua thread status codes 0 to 5, plus LUA_RESUME_ERROR at -1, which is below every Lua status
 * code.
 */
namespace XLua
{
    public enum LuaThreadStatus
    {
        LUA_RESUME_ERROR = -1,
        LUA_OK = 0,
        LUA_YIELD = 1,
        LUA_ERRRUN = 2,
        LUA_ERRSYNTAX = 3,
        LUA_ERRMEM = 4,
        LUA_ERRERR = 5,
    }
}
