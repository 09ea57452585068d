/*
 * Splits a transform matrix into parts. The position is the fourth column, and each scale
 * component is the length of one of the first three columns. The rotation divides those columns by
 * their scale and turns the resulting rotation matrix into a quaternion. A column of length zero
 * makes that division give non-finite values.
 */
using UnityEngine;

namespace TriLibCore.Extensions
{
    /// <summary>
    /// Takes a transform matrix apart into the position, rotation and scale that Matrix4x4.TRS
    /// puts together.
    /// </summary>
    public static class MatrixExtensions
    {
        public static Vector3 GetMatrixPosition(this Matrix4x4 matrix)
        {
            // The translation sits in the fourth column; a TRS matrix built with position (1, 2,
            // 3) gives back (1, 2, 3).
            return new Vector3(matrix.m03, matrix.m13, matrix.m23);
        }

        /// <summary>
        /// The lengths of the first three columns.
        /// </summary>
        public static Vector3 GetMatrixScale(this Matrix4x4 matrix)
        {
            // A column (0, 3, 4) has length 5; lengths are never negative, so a mirroring scale
            // comes back positive and the flip stays in the divided columns.
            return new Vector3(Length(matrix.m00, matrix.m10, matrix.m20), Length(matrix.m01, matrix.m11, matrix.m21), Length(matrix.m02, matrix.m12, matrix.m22));
        }

        /// <summary>
        /// The rotation of the first three columns once the scale is taken out.
        /// </summary>
        public static Quaternion GetMatrixRotation(this Matrix4x4 matrix)
        {
            var scale = matrix.GetMatrixScale();
            float m00 = matrix.m00 / scale.x, m10 = matrix.m10 / scale.x, m20 = matrix.m20 / scale.x;
            float m01 = matrix.m01 / scale.y, m11 = matrix.m11 / scale.y, m21 = matrix.m21 / scale.y;
            float m02 = matrix.m02 / scale.z, m12 = matrix.m12 / scale.z, m22 = matrix.m22 / scale.z;
            var trace = m00 + m11 + m22;
            // Each branch divides by s built from the largest of the trace and the diagonal
            // entries, which keeps s away from zero. For the identity, the trace is 3, so s = 4
            // and the result is (0, 0, 0, 1).
            if (trace > 0f)
            {
                var s = (float)System.Math.Sqrt(trace + 1f) * 2f;
                return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
            }
            // A half turn about X has diagonal (1, -1, -1) and trace -1, so this branch runs: s =
            // 4 and the result is (1, 0, 0, 0).
            if (m00 > m11 && m00 > m22)
            {
                var s = (float)System.Math.Sqrt(1f + m00 - m11 - m22) * 2f;
                return new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
            }
            if (m11 > m22)
            {
                var s = (float)System.Math.Sqrt(1f + m11 - m00 - m22) * 2f;
                return new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
            }
            // Reached when m22 is the largest diagonal entry and the trace is not positive.
            var sz = (float)System.Math.Sqrt(1f + m22 - m00 - m11) * 2f;
            return new Quaternion((m02 + m20) / sz, (m12 + m21) / sz, 0.25f * sz, (m10 - m01) / sz);
        }

        private static float Length(float x, float y, float z)
        {
            return (float)System.Math.Sqrt(x * x + y * y + z * z);
        }
    }
}
