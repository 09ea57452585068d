/*
 * A plain node of the glTF model tree with settable members. It enforces no rules, so whoever
 * fills it must keep Materials and BindPoses in the same order as the geometries and Bones.
 */
using System.Collections.Generic;
using TriLibCore.Interfaces;
using UnityEngine;

namespace TriLibCore.Gltf
{
	public class GltfModel : IModel
	{
		public string Name { get; set; }
		public Vector3 LocalPosition { get; set; }
		public Quaternion LocalRotation { get; set; }
		public Vector3 LocalScale { get; set; }
		public IList<IModel> Children { get; set; }
		public IGeometryGroup GeometryGroup { get; set; }
		public IList<IMaterial> Materials { get; set; }
		public IList<IModel> Bones { get; set; }
		public IList<Matrix4x4> BindPoses { get; set; }
		public IList<IAnimation> Animations { get; set; }
	}
}
