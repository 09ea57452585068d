using System.Collections.Generic;
using TriLibCore.General;
using TriLibCore.Interfaces;
using UnityEngine;

namespace TriLibCore.Stl.Reader {
	
	/// <summary>
	/// Represents a Geometry Group on the STL file.
	/// </summary>
	public class StlGeometryGroup : IGeometryGroup, IObject {
		/// <summary>
		/// The Name.
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// The Vertices.
		/// </summary>
		public IList<Vector3> Vertices { get; set; } = new List<Vector3>();
		/// <summary>
		/// The Normals.
		/// </summary>
		public IList<Vector3> NormalsList { get; set; } = new List<Vector3>();
		/// <summary>
		/// The first UVs list.
		/// </summary>
		public IList<Vector2> UVsList { get; set; } = new List<Vector2>();
		
		/// <summary>
		/// The second UVs list.
		/// </summary>
		public IList<Vector2> UVsList2 { get; set; }
		/// <summary>
		/// The third UVs list.
		/// </summary>
		public IList<Vector2> UVsList3 { get; set; }
		/// <summary>
		/// The fourth UVs list.
		/// </summary>
		public IList<Vector2> UVsList4 { get; set; }
		/// <summary>
		/// The Colors.
		/// </summary>
		public IList<Color> ColorsList { get; set; }
		/// <summary>
		/// The Geometries.
		/// </summary>
		public IList<IGeometry> Geometries { 
			// Builds a new list from the dictionary values on every read, so adding to or removing
			// from the returned list never changes the group; add geometries through
			// GeometriesDictionary instead. Each read allocates, so callers looping over it should
			// cache the result.
			get {
				return new List<IGeometry>(GeometriesDictionary.Values);
            }
			// Assignments are ignored on purpose: the dictionary is the single source of the
			// geometries, and a set here would leave it and a separate list out of step.
			set { }
		}
		/// <summary>
		/// The Geometries Dictionary.
		/// </summary>
		public IDictionary<string, IGeometry> GeometriesDictionary = new Dictionary<string, IGeometry>();
		/// <summary>
		/// The Bone Weights.
		/// </summary>
		public IDictionary<int, IList<BoneWeight1>> BoneWeightsDictionary { get; set; }
		/// <summary>
        /// The Bone Weights.
        /// </summary>
		public IList<BoneWeight> BoneWeights { get; set; }
		/// <summary>
		/// The BlendShape geometry bindings.
		/// </summary>
		public IList<IBlendShapeGeometryBinding> BlendShapeGeometryBindings { get; set; }
	}
}
