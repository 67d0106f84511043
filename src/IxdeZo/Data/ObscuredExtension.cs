/*
 * Extension methods that hand back the plain bool or int of an anti-cheat obscured value through
 * its implicit conversion.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace IxdeZo.Data
{
    /// <summary>
    /// Obscured 类型取明文值。
    /// </summary>
    public static class ObscuredExtension
    {
        public static bool CBool(this ObscuredBool value)
        {
            return value;
        }

        public static int CInt(this ObscuredInt value)
        {
            return value;
        }
    }
}
