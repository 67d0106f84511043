// Stand-in for the Spine runtime types that the declarations in src/Spine name. Skeleton animation
// is rendering, which is not rebuilt here, so these exist as types only.
namespace Spine
{
    public class Skin { }

    public class Skeleton { }

    public class Event { }

    public class AtlasPage { }

    public class ExposedList<T> { }

    public class RegionAttachment { }

    public class MeshAttachment { }

    public class SkinnedMeshAttachment { }

    public class BoundingBoxAttachment { }
}
