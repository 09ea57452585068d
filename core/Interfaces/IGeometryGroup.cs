using System.Collections.Generic;
using TriLibCore.General;
using UnityEngine;

namespace TriLibCore.Interfaces
{
    /// <summary>
    /// A mesh: the vertex lists that its geometries index into through their VertexData.
    /// </summary>
    public interface IGeometryGroup : IObject
    {
        IList<Vector3> Vertices { get; set; }
        IList<Vector3> NormalsList { get; set; }
        IList<Vector2> UVsList { get; set; }
        IList<Vector2> UVsList2 { get; set; }
        IList<Vector2> UVsList3 { get; set; }
        IList<Vector2> UVsList4 { get; set; }
        IList<Color> ColorsList { get; set; }
        IList<IGeometry> Geometries { get; set; }

        /// <summary>
        /// The weights of each weighted vertex, by vertex index, while loading.
        /// </summary>
        IDictionary<int, IList<BoneWeight1>> BoneWeightsDictionary { get; set; }

        /// <summary>
        /// One bone weight for each vertex, made from BoneWeightsDictionary.
        /// </summary>
        IList<BoneWeight> BoneWeights { get; set; }
        IList<IBlendShapeGeometryBinding> BlendShapeGeometryBindings { get; set; }
    }
}
