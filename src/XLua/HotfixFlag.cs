/*
 * Two modes a hotfix target can take: Stateless is 0 and Stateful is 1.
 */
namespace XLua
{
    public enum HotfixFlag
    {
        Stateless = 0,
        Stateful = 1,
    }
}
