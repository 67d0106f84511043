/*
 * A delegate shape that tests the value at stack index idx of Lua state L and returns a bool
 * verdict.
 */
namespace XLua
{
    public delegate bool ObjectCheck(System.IntPtr L, int idx);
}
