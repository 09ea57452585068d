using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Serializable class with a list of model animated matrices.
    /// </summary>
    [Serializable]
    public class FBXAnimatedModels : Dictionary<FBXModel, FBXAnimatedMatrices>
    {
        /// <summary>
        /// Parameterless constructor for normal use; entries map each model to its animated
        /// matrices.
        /// </summary>
        public FBXAnimatedModels()
        {
        }

        /// <summary>
        /// Deserialization constructor required by ISerializable on Dictionary; without it the
        /// serialized form cannot be rebuilt.
        /// </summary>
        protected FBXAnimatedModels(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
