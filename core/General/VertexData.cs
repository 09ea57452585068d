namespace TriLibCore.General
{
    /// <summary>
    /// One vertex of a geometry: its indices into the group's vertex, normal, UV and colour lists
    /// (-1 where it has none). Equal indices make equal keys, so corners that share all of them
    /// share one vertex.
    /// </summary>
    public readonly struct VertexData : System.IEquatable<VertexData>
    {
        public readonly int VertexIndex;
        public readonly int NormalIndex;
        public readonly int UVIndex;
        public readonly int UV2Index;
        public readonly int UV3Index;
        public readonly int UV4Index;
        public readonly int ColorIndex;

        public VertexData(int vertexIndex, int normalIndex, int uvIndex, int uv2Index, int uv3Index, int uv4Index, int colorIndex)
        {
            VertexIndex = vertexIndex;
            NormalIndex = normalIndex;
            UVIndex = uvIndex;
            UV2Index = uv2Index;
            UV3Index = uv3Index;
            UV4Index = uv4Index;
            ColorIndex = colorIndex;
        }

        public bool Equals(VertexData other)
        {
            return VertexIndex == other.VertexIndex && NormalIndex == other.NormalIndex && UVIndex == other.UVIndex && UV2Index == other.UV2Index &&
                   UV3Index == other.UV3Index && UV4Index == other.UV4Index && ColorIndex == other.ColorIndex;
        }

        public override bool Equals(object obj) => obj is VertexData other && Equals(other);

        public override int GetHashCode()
        {
            var hash = VertexIndex;
            hash = hash * 31 + NormalIndex;
            hash = hash * 31 + UVIndex;
            hash = hash * 31 + UV2Index;
            hash = hash * 31 + UV3Index;
            hash = hash * 31 + UV4Index;
            return hash * 31 + ColorIndex;
        }
    }
}
