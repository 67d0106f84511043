/*
 * A delegate shape that reads the value at stack index idx of Lua state L, given an existing
 * target object, and returns the result as object.
 */
namespace XLua
{
    public delegate object ObjectCast(System.IntPtr L, int idx, object target);
}
