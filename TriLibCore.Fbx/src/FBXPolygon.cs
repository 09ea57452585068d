/*
 * Holds one polygon's vertex indices and per-corner normal, UV and color index lists, and supplies
 * a triangulation for it. Triangles and quads use fixed static index patterns. Any other corner
 * count relies on BuildIndices, which tessellates the polygon with LibTessDotNet and stores the
 * result. IndexToIndices yields corner positions within VertexIndices, not vertex buffer indices,
 * so callers map each one through VertexIndices. For counts other than three or four,
 * IndexToIndices is empty until BuildIndices has run.
 */
using System;
using System.Collections.Generic;
using LibTessDotNet;
using UnityEngine;

namespace TriLibCore.Fbx
{
    /// <summary>
    /// Describes an FBX geometry polygon.
    /// </summary>
    public class FBXPolygon
    {
        /// <summary>
        /// Holds indices into the geometry's vertex list, one per corner in winding order.
        /// </summary>
        public readonly IList<int> VertexIndices;
        public List<int> NormalsIndicesList;
        public List<int> UVsIndicesList;
        public List<int> UVsIndicesList2;
        public List<int> UVsIndicesList3;
        public List<int> UVsIndicesList4;
        public List<int> ColorIndicesList;
        public int MaterialIndex;
        /// <summary>
        /// Holds the triangulation for any corner count other than three or four, filled only by
        /// BuildIndices. Each value is a corner position in VertexIndices.
        /// </summary>
        private IList<int> _polygonIndices;

        private static readonly IList<int> TriangleIndices = new[]
        {
            0, 1, 2
        };

        /// <summary>
        /// Splits a quad along the 0-2 diagonal into triangles 0-1-2 and 2-3-0.
        /// </summary>
        private static readonly IList<int> QuadIndices = new[]
        {
            0, 1, 2,
            2, 3, 0
        };

        /// <summary>
        /// Returned when IsQuad is true, keeping the four corners in order instead of giving two
        /// triangles.
        /// </summary>
        private static readonly IList<int> QuadOriginalIndices = new[]
        {
            0, 1, 2, 3
        };

        public bool IsQuad { get; }

        /// <summary>
        /// Describes the polygon triangulated indices. Useful when using custom triangulation approaches.
        /// </summary>
        public IList<int> IndexToIndices
        {
            get
            {
                // Counts of three and four never read _polygonIndices, so calling BuildIndices on
                // them has no visible effect.
                switch (VertexIndices.Count)
                {
                    case 3:
                        return TriangleIndices;
                    case 4:
                        return IsQuad ? QuadOriginalIndices : QuadIndices;
                    default:
                        return _polygonIndices;
                }
            }
        }

        /// <summary>
        /// Creates an empty FBXPolygon with a custom size.
        /// </summary>
        /// <param name="verticesCount">The polygon size.</param>
        public FBXPolygon(int verticesCount)
        {
            // These lists only get a capacity and start empty. IsQuad stays false, so a
            // four-corner polygon built this way uses QuadIndices.
            VertexIndices = new List<int>(verticesCount);
            _polygonIndices = new List<int>(verticesCount);
            NormalsIndicesList = new List<int>(verticesCount);
            UVsIndicesList = new List<int>(verticesCount);
            UVsIndicesList2 = new List<int>(verticesCount);
            UVsIndicesList3 = new List<int>(verticesCount);
            UVsIndicesList4 = new List<int>(verticesCount);
            ColorIndicesList = new List<int>(verticesCount);
        }

        /// <summary>
        /// Creates a FBXPolygon with vertex indices.
        /// </summary>
        /// <param name="isQuad">Whether the polygon is a Quad.</param>
        /// <param name="vertexIndices">An array of vertex indices.</param>
        public FBXPolygon(bool isQuad, params int[] vertexIndices)
        {
            // Stores the array itself, so VertexIndices is fixed-size and shares the caller's
            // array when one is passed directly.
            VertexIndices = vertexIndices;
            _polygonIndices = new List<int>(vertexIndices.Length);
            NormalsIndicesList = new List<int>(vertexIndices.Length);
            UVsIndicesList = new List<int>(vertexIndices.Length);
            UVsIndicesList2 = new List<int>(vertexIndices.Length);
            UVsIndicesList3 = new List<int>(vertexIndices.Length);
            UVsIndicesList4 = new List<int>(vertexIndices.Length);
            ColorIndicesList = new List<int>(vertexIndices.Length);
            IsQuad = isQuad;
        }

        /// <summary>
        /// Creates the triangulated indices array from the vertices list (uses LibTessDotNet).
        /// </summary>
        /// <param name="vertices">The list of vertices.</param>
        public void BuildIndices(IList<Vector3> vertices)
        {
            try
            {
                // Each contour point records its corner position in Data, so tessellator output
                // can be mapped back to corners.
                var points = new ContourVertex[VertexIndices.Count];
                for (var i = 0; i < VertexIndices.Count; i++)
                {
                    var index = VertexIndices[i];
                    // This throws if a vertex index is out of range, and the catch below handles
                    // it.
                    var vector3 = vertices[index];
                    points[i] = new ContourVertex
                    {
                        Position = new Vec3
                        {
                            X = vector3.x,
                            Y = vector3.y,
                            Z = vector3.z
                        },
                        Data = i,
                    };
                }
                var tess = new Tess();
                tess.AddContour(points);
                tess.Tessellate();
                // ElementCount is the triangle count, with three entries per triangle in Elements.
                // For example, a pentagon split into three triangles has j run from 0 to 2,
                // reading Elements[0..8].
                for (var j = 0; j < tess.ElementCount; j++)
                {
                    var index = j * 3;
                    // For example, a triangle over corners 0, 2 and 3 adds 0, 2 and 3, not the
                    // vertex indices stored at those corners.
                    var index0 = (int)tess.Vertices[tess.Elements[index]].Data;
                    var index1 = (int)tess.Vertices[tess.Elements[index + 1]].Data;
                    var index2 = (int)tess.Vertices[tess.Elements[index + 2]].Data;
                    _polygonIndices.Add(index0);
                    _polygonIndices.Add(index1);
                    _polygonIndices.Add(index2);
                }
            }
            catch
            {
                // On any failure, the partial triangulation and every per-corner index list are
                // emptied, leaving the polygon with no triangles instead of passing the exception
                // on.
                _polygonIndices.Clear();
                NormalsIndicesList.Clear();
                UVsIndicesList.Clear();
                UVsIndicesList2.Clear();
                UVsIndicesList3.Clear();
                UVsIndicesList4.Clear();
                ColorIndicesList.Clear();
            }
        }
    }
}
