using System.Collections.Generic;
using TriLibCore.General;

namespace TriLibCore.Interfaces
{
    /// <summary>
    /// The triangles of a geometry group that share one material.
    /// </summary>
    public interface IGeometry
    {
        int MaterialIndex { get; set; }

        /// <summary>
        /// Each distinct vertex of the geometry, with its index in the geometry's own vertex list.
        /// </summary>
        IDictionary<VertexData, int> VertexData { get; set; }

        /// <summary>
        /// Three indices into the geometry's own vertex list for each triangle.
        /// </summary>
        IList<int> Indices { get; set; }
    }
}
