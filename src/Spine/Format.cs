/*
 * Pixel formats for Spine atlas pages, from single-channel Alpha to 32-bit RGBA8888.
 */
namespace Spine
{
    public enum Format
    {
        Alpha = 0,
        Intensity = 1,
        LuminanceAlpha = 2,
        RGB565 = 3,
        RGBA4444 = 4,
        RGB888 = 5,
        RGBA8888 = 6,
    }
}
