// Stand-in for the LibTessDotNet tessellator (not served by any registry here): the members that
// FBXPolygon calls. It triangulates one simple polygon, convex or concave, by ear clipping in the
// plane that best fits its points, keeps the polygon's own winding, and keeps each vertex's Data.
namespace LibTessDotNet
{
    public struct Vec3
    {
        public float X, Y, Z;
    }

    public struct ContourVertex
    {
        public Vec3 Position;
        public object Data;
    }

    public class Tess
    {
        private ContourVertex[] _contour = new ContourVertex[0];

        public ContourVertex[] Vertices { get; private set; } = new ContourVertex[0];

        /// <summary>
        /// Three indices into Vertices for each triangle.
        /// </summary>
        public int[] Elements { get; private set; } = new int[0];

        public int ElementCount { get; private set; }

        public void AddContour(ContourVertex[] vertices)
        {
            _contour = vertices;
        }

        public void Tessellate()
        {
            var count = _contour.Length;
            Vertices = _contour;
            // Newell's method gives the normal of the best-fitting plane; the polygon is projected
            // onto the two axes where that normal is smallest.
            double nx = 0, ny = 0, nz = 0;
            for (var i = 0; i < count; i++)
            {
                var a = _contour[i].Position;
                var b = _contour[(i + 1) % count].Position;
                nx += (a.Y - b.Y) * (a.Z + b.Z);
                ny += (a.Z - b.Z) * (a.X + b.X);
                nz += (a.X - b.X) * (a.Y + b.Y);
            }
            var dropAxis = System.Math.Abs(nx) > System.Math.Abs(ny) ? (System.Math.Abs(nx) > System.Math.Abs(nz) ? 0 : 2) : (System.Math.Abs(ny) > System.Math.Abs(nz) ? 1 : 2);
            var sign = (dropAxis == 0 ? nx : dropAxis == 1 ? ny : nz) < 0 ? -1.0 : 1.0;
            var u = new double[count];
            var v = new double[count];
            for (var i = 0; i < count; i++)
            {
                var p = _contour[i].Position;
                u[i] = dropAxis == 0 ? p.Y : dropAxis == 1 ? p.Z : p.X;
                v[i] = dropAxis == 0 ? p.Z : dropAxis == 1 ? p.X : p.Y;
            }
            var remaining = new System.Collections.Generic.List<int>();
            for (var i = 0; i < count; i++)
            {
                remaining.Add(i);
            }
            var elements = new System.Collections.Generic.List<int>();
            while (remaining.Count > 2)
            {
                var clipped = false;
                for (var i = 0; i < remaining.Count && !clipped; i++)
                {
                    var previous = remaining[(i + remaining.Count - 1) % remaining.Count];
                    var current = remaining[i];
                    var next = remaining[(i + 1) % remaining.Count];
                    if (Cross(u, v, previous, current, next) * sign <= 0)
                    {
                        continue;
                    }
                    var isEar = true;
                    foreach (var other in remaining)
                    {
                        if (other != previous && other != current && other != next &&
                            Cross(u, v, previous, current, other) * sign >= 0 &&
                            Cross(u, v, current, next, other) * sign >= 0 &&
                            Cross(u, v, next, previous, other) * sign >= 0)
                        {
                            isEar = false;
                            break;
                        }
                    }
                    if (isEar)
                    {
                        elements.Add(previous);
                        elements.Add(current);
                        elements.Add(next);
                        remaining.RemoveAt(i);
                        clipped = true;
                    }
                }
                if (!clipped)
                {
                    // What is left has no ear (it is degenerate or crosses itself).
                    break;
                }
            }
            Elements = elements.ToArray();
            ElementCount = elements.Count / 3;
        }

        /// <summary>
        /// Twice the signed area of the projected triangle a, b, c.
        /// </summary>
        private static double Cross(double[] u, double[] v, int a, int b, int c)
        {
            return (u[b] - u[a]) * (v[c] - v[a]) - (v[b] - v[a]) * (u[c] - u[a]);
        }
    }
}
