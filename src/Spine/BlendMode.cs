/*
 * Spine blend modes, numbered 0 to 3 with normal as the zero value.
 */
namespace Spine
{
    public enum BlendMode
    {
        normal = 0,
        additive = 1,
        multiply = 2,
        screen = 3,
    }
}
