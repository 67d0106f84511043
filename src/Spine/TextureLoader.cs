/*
 * A hook that loads an atlas page's texture from a path and later releases that texture object.
 */
namespace Spine
{
    public interface TextureLoader
    {
        void Load(AtlasPage page, string path);
        void Unload(object texture);
    }
}
