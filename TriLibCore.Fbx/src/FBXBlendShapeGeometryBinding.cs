using System.Collections.Generic;
using TriLibCore.Interfaces;
using UnityEngine;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Describes an IBlendShapeGeometryBinding implementation for FBX files.
    /// </summary>
    public class FBXBlendShapeGeometryBinding : IBlendShapeGeometryBinding
    {
        /// <summary>
        /// Name of the blend shape this binding groups.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Blend shape keys bound to this geometry; not initialized here, so it stays null until
        /// assigned.
        /// </summary>
        public IList<IBlendShapeKey> Keys { get; set; }
    }
}
