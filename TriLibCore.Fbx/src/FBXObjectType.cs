namespace TriLibCore.Fbx
{
    /// <summary>
    /// The kinds of FBX object the document reads.
    /// </summary>
    public enum FBXObjectType
    {
        Geometry,
        Model,
        Deformer
    }
}
