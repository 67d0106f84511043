/*
 * Texture sampling filters: Nearest and Linear are 0 and 1, and the mipmapped variants run from 2
 * to 6.
 */
namespace Spine
{
    public enum TextureFilter
    {
        Nearest = 0,
        Linear = 1,
        MipMap = 2,
        MipMapNearestNearest = 3,
        MipMapLinearNearest = 4,
        MipMapNearestLinear = 5,
        MipMapLinearLinear = 6,
    }
}
