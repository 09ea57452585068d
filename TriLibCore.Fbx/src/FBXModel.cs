using System.Collections.Generic;
using TriLibCore.Interfaces;
using UnityEngine;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Describes an IModel implementation for FBX files: a Model object, or the root.
    /// </summary>
    public class FBXModel : FBXObject, IModel
    {
        public Vector3 LocalPosition { get; set; }
        public Quaternion LocalRotation { get; set; }
        public Vector3 LocalScale { get; set; }

        /// <summary>
        /// The child models, from the connections.
        /// </summary>
        public IList<IModel> Children { get; set; } = new List<IModel>();

        /// <summary>
        /// The geometry, from the connections.
        /// </summary>
        public IGeometryGroup GeometryGroup { get; set; }
        public IList<IMaterial> Materials { get; set; }
        public IList<IModel> Bones { get; set; }
        public IList<Matrix4x4> BindPoses { get; set; }
        public IList<IAnimation> Animations { get; set; }

        public FBXModel(FBXDocument document, string name, long objectId, string objectClass) : base(document, name, objectId, objectClass)
        {
            ObjectType = FBXObjectType.Model;
        }
    }
}
