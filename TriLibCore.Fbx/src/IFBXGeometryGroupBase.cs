/*
 * Minimal base contract linking an FBX geometry group to its FBXNode.
 */
namespace TriLibCore.Fbx
{
    public interface IFBXGeometryGroupBase : IFBXObject
    {
        FBXNode Node { get; set; }
    }
}
