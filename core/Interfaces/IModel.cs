using System.Collections.Generic;
using UnityEngine;

namespace TriLibCore.Interfaces
{
    /// <summary>
    /// A node of the model tree, from which the engine builds one object.
    /// </summary>
    public interface IModel : IObject
    {
        Vector3 LocalPosition { get; set; }
        Quaternion LocalRotation { get; set; }
        Vector3 LocalScale { get; set; }
        IList<IModel> Children { get; set; }
        IGeometryGroup GeometryGroup { get; set; }

        /// <summary>
        /// One material for each of the geometry group's geometries, in the same order.
        /// </summary>
        IList<IMaterial> Materials { get; set; }

        /// <summary>
        /// The models that skin this model's geometry, each with its bind pose at the same index.
        /// </summary>
        IList<IModel> Bones { get; set; }
        IList<Matrix4x4> BindPoses { get; set; }
        IList<IAnimation> Animations { get; set; }
    }
}
