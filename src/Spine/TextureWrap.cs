/*
 * Texture wrap modes for coordinates that fall outside the texture, numbered 0 to 2.
 */
namespace Spine
{
    public enum TextureWrap
    {
        MirroredRepeat = 0,
        ClampToEdge = 1,
        Repeat = 2,
    }
}
