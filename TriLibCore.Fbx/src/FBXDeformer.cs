namespace TriLibCore.Fbx
{
    /// <summary>
    /// A Deformer object, such as a skin, joined to its geometry's Deformers.
    /// </summary>
    public class FBXDeformer : FBXObject
    {
        public FBXDeformer(FBXDocument document, string name, long objectId, string objectClass) : base(document, name, objectId, objectClass)
        {
            ObjectType = FBXObjectType.Deformer;
        }
    }
}
