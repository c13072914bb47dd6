using System;
using System.IO;
using Evvovik.DataProcessing.Tools.ProjectionMatrixStorage;
using Xunit;

namespace DataProcessing.Tools.Tests
{
    public class ProjectionMatrixStorageTests
    {
        private const double F = 1000, U0 = 320, V0 = 240, D = 500;

        // P = K [R | -R C] of a source at distance D on the xy circle, looking at the origin.
        private static double[] Matrix(double angle)
        {
            // Camera axes: x is tangential, y runs along world z, and z points from the source to
            // the origin. At angle 0, C = (500, 0, 0) and -R C = (0, 0, 500), so the origin maps
            // to K (0, 0, 500), which is (320, 240), the principal point.
            double c = Math.Cos(angle), s = Math.Sin(angle);
            double[][] r = { new[] { -s, c, 0 }, new[] { 0.0, 0, 1 }, new[] { -c, -s, 0 } };
            double[] center = { D * c, D * s, 0 };
            double[][] k = { new[] { F, 0, U0 }, new[] { 0, F, V0 }, new[] { 0.0, 0, 1 } };
            var p = new double[12];
            for (int row = 0; row < 3; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    double sum = 0;
                    for (int m = 0; m < 3; m++)
                    {
                        double rt = col < 3 ? r[m][col] : -(r[m][0] * center[0] + r[m][1] * center[1] + r[m][2] * center[2]);
                        sum += k[row][m] * rt;
                    }
                    // Row-major 3x4.
                    p[row * 4 + col] = sum;
                }
            }
            return p;
        }

        private static string WriteGeoFile(int numProj)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".geo");
            using (var bw = new BinaryWriter(File.Create(path)))
            {
                // Read back as CalibID.
                bw.Write((ushort)7);
                for (int i = 0; i < 7; i++) bw.Write(0);       // no light barrier marker: seven header ints
                bw.Write(numProj);
                for (int i = 0; i < numProj; i++)
                {
                    bw.Write(100000L * i);                    // 1 s apart
                    // Quality per projection. The values 0.5, 0.6, 0.7 and 0.8 average to the
                    // expected 0.65.
                    bw.Write(0.5 + i * 0.1);
                    // Value count of the matrix that follows.
                    bw.Write(12);
                    // Sources at 0, 45, 90 and 135 degrees.
                    foreach (var value in Matrix(i * Math.PI / 4)) bw.Write(value);
                }
            }
            return path;
        }

        [Fact]
        public void ProjectionMatrixStorage_LoadsGeometryFile()
        {
            string path = WriteGeoFile(4);
            try
            {
                var storage = new ProjectionMatrixStorage(path);

                Assert.Equal(7, storage.CalibID);
                Assert.Equal(4, storage.CalibrationCount);
                Assert.Equal(0.0, storage.StartTimeStamp, 6);
                // The last timestamp is 300000; at 100000 per second that gives 3.0.
                Assert.Equal(3.0, storage.EndTimeStamp, 6);
                Assert.Equal(0.65, storage.QualityFactor, 6);
                // every source looks through the origin at the principal point, so triangulation finds the origin
                var center = storage.CalculateCenterOfRotationTriangulated(new[] { U0, V0 });
                Assert.Equal(0.0, center[0], 6);
                Assert.Equal(0.0, center[1], 6);
                Assert.Equal(0.0, center[2], 6);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ProjectionMatrixStorage_SingleMatrix_IsRejected()
        {
            string path = WriteGeoFile(1);
            try
            {
                // Same layout as the four-projection file, with only one projection.
                Assert.Throws<InvalidDataException>(() => new ProjectionMatrixStorage(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
