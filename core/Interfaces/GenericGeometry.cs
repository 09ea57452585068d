using System.Collections.Generic;
using TriLibCore.General;

namespace TriLibCore.Interfaces
{
    /// <summary>
    /// An IGeometry that any reader can fill.
    /// </summary>
    public class GenericGeometry : IGeometry
    {
        public int MaterialIndex { get; set; }
        public IDictionary<VertexData, int> VertexData { get; set; }
        public IList<int> Indices { get; set; }
    }
}
