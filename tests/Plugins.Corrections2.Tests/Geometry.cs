using System;
using System.Collections.Generic;
using Evvovik.DataProcessing.Base.DataTypes;

namespace Plugins.Corrections2.Tests
{
    /// <summary>
    /// Circular cone-beam geometry around the z axis: source at distance SourceDistance, focal length F pixels,
    /// principal point (Cx, Cy).
    /// </summary>
    internal static class Geometry
    {
        public const double F = 10, Cx = 3.5, Cy = 2.5, SourceDistance = 50;

        public static ProjectionMatrix Matrix(double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            // Rows are the camera axes: u along the orbit tangent, v along -z, and the viewing
            // direction from the source toward the origin.
            double[,] r = { { -s, c, 0 }, { 0, 0, -1 }, { -c, -s, 0 } };
            // The source lies on a circle of radius 50 in the xy plane.
            double[] source = { SourceDistance * c, SourceDistance * s, 0 };
            double[,] k = { { F, 0, Cx }, { 0, F, Cy }, { 0, 0, 1 } };
            var p = new double[12];
            for (int row = 0; row < 3; row++)
            {
                double[] kr = new double[3];
                double kt = 0;
                for (int col = 0; col < 3; col++)
                {
                    double t = 0;
                    for (int j = 0; j < 3; j++)
                    {
                        kr[col] += k[row, j] * r[j, col];
                        // t = -R * source, so P = K [R | -R C] maps the source position to the
                        // camera origin.
                        t -= r[col, j] * source[j];
                    }
                    // The fourth column is K * t.
                    kt += k[row, col] * t;
                }
                p[row * 4] = kr[0];
                p[row * 4 + 1] = kr[1];
                p[row * 4 + 2] = kr[2];
                p[row * 4 + 3] = kt;
            }
            return new ProjectionMatrix(p);
        }

        public static List<ProjectionMatrix> Scan(int count, double range)
        {
            var list = new List<ProjectionMatrix>();
            for (int i = 0; i < count; i++)
            {
                // The end angle is excluded: 8 views over 2 pi step by pi / 4 and stop at 7 pi /
                // 4.
                list.Add(Matrix(range * i / count));
            }
            return list;
        }
    }
}
