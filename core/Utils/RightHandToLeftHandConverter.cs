using UnityEngine;

namespace TriLibCore.Utils
{
    /// <summary>
    /// Converts from the files' right-handed space to the engine's left-handed one by mirroring X.
    /// </summary>
    public static class RightHandToLeftHandConverter
    {
        /// <summary>
        /// Negates x.
        /// </summary>
        public static Vector3 ConvertPoint(Vector3 point)
        {
            return new Vector3(-point.x, point.y, point.z);
        }

        /// <summary>
        /// Negates y and z, the rotation mirrored on X.
        /// </summary>
        public static Quaternion ConvertRotation(Quaternion rotation)
        {
            return new Quaternion(rotation.x, -rotation.y, -rotation.z, rotation.w);
        }

        /// <summary>
        /// Negates y and z of a rotation held in a Vector4.
        /// </summary>
        public static Vector4 ConvertRotation(Vector4 rotation)
        {
            return new Vector4(rotation.x, -rotation.y, -rotation.z, rotation.w);
        }
    }
}
