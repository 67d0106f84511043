/*
 * A factory contract for Spine skin attachments, with one creator per attachment kind, each given
 * the owning skin and a name. Every kind except bounding boxes also takes a path, and
 * AttachmentType numbers the same four kinds from 0 to 3.
 */
namespace Spine
{
    public interface AttachmentLoader
    {
        RegionAttachment NewRegionAttachment(Skin skin, string name, string path);
        MeshAttachment NewMeshAttachment(Skin skin, string name, string path);
        SkinnedMeshAttachment NewSkinnedMeshAttachment(Skin skin, string name, string path);
        BoundingBoxAttachment NewBoundingBoxAttachment(Skin skin, string name);
    }
    
    public enum AttachmentType
    {
        region = 0,
        boundingbox = 1,
        mesh = 2,
        skinnedmesh = 3,
    }
}
