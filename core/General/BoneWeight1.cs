namespace TriLibCore.General
{
    /// <summary>
    /// The weight of one bone on a vertex.
    /// </summary>
    public struct BoneWeight1
    {
        public int Index;
        public float Weight;
    }
}
