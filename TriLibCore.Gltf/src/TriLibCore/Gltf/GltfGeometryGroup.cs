/*
 * Holds one geometry group's vertex, normal, UV, color, bone-weight and blend-shape data, plus its
 * geometries stored in an integer-keyed dictionary that the Geometries property exposes as a list.
 */
using System.Collections.Generic;
using TriLibCore.General;
using TriLibCore.Interfaces;
using UnityEngine;

namespace TriLibCore.Gltf
{
	public class GltfGeometryGroup : IGeometryGroup
	{
		public string Name { get; set; }
		public IList<IGeometry> Geometries
		{
			// Each read builds a new list from the dictionary values, so edits to the returned
			// list never reach the group. The setter ignores its value, so geometries must be
			// added through GeometriesDictionary.
			get => new List<IGeometry>(GeometriesDictionary.Values);
			set {}
		}

		public readonly Dictionary<int, IGeometry> GeometriesDictionary = new Dictionary<int, IGeometry>();
		public IDictionary<int, IList<BoneWeight1>> BoneWeightsDictionary { get; set; }
		public IList<BoneWeight> BoneWeights { get; set; }
		public IList<IBlendShapeGeometryBinding> BlendShapeGeometryBindings { get; set; }
		public IList<Vector3> Vertices { get; set; }
		public IList<Vector3> NormalsList { get; set; }
		public IList<Vector2> UVsList { get; set; }
		public IList<Vector2> UVsList2 { get; set; }
		public IList<Vector2> UVsList3 { get; set; }
		public IList<Vector2> UVsList4 { get; set; }
		public IList<Color> ColorsList { get; set; }
	}
}
