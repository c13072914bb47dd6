using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using BitMiracle.LibTiff.Classic;

namespace DPEvaluation.Tests
{
    /// <summary>
    /// Writes phantom-like cubes (.mhd + .raw, by default 160³ voxels of 0.5 mm, centred on 0) and a projection
    /// TIFF with the structures the evaluation steps look for. Coordinates are mm from the centre;
    /// a density function gives the noise-free grey value, Gaussian noise of the given sigma is added.
    /// </summary>
    public static class PhantomWriter
    {
        public const int Size = 160;
        public const double Spacing = 0.5;
        public const int UkSize = 400;
        public const double UkSpacing = 0.2;

        /// <summary>
        /// DIN 6868 phantom, larger than the volume (1000 everywhere), with a 40 mm kernel cube (|z| ≤ 15, 1300) whose
        /// left part (x &lt; -3, y &gt; 5) holds a low-contrast insert (+60); z = -25 is homogeneous.
        /// </summary>
        public static double Din(double x, double y, double z)
        {
            if (Math.Abs(x) > 20 || Math.Abs(y) > 20 || Math.Abs(z) > 15) return 1000;
            return x < -3 && y > 5 ? 1360 : 1300;
        }

        /// <summary>
        /// UK HPA-RPD-065 phantom: as DIN, but the kernel is 18 mm high (|z| ≤ 9) with 3.5 mm chamfered
        /// vertical edges (35 mm wide 1 mm inside a face), a 20 mm wide air gap above it (631, the air grey
        /// value of the UK defaults) and PVC / PMMA bands in it. The sagittal and coronal kernel search crops
        /// 100 pixels per side, so it is written as 400³ voxels of 0.2 mm (<see cref="UkSize"/>, <see cref="UkSpacing"/>).
        /// </summary>
        public static double Uk(double x, double y, double z)
        {
            if (Math.Abs(z) <= 9 && Math.Abs(x) <= 10 && y >= -29 && y <= -21) return 631;
            if (Math.Abs(x) > 20 || Math.Abs(y) > 20 || Math.Abs(x) + Math.Abs(y) > 36.5 || Math.Abs(z) > 9) return 1000;
            if (y >= -19 && y <= -11) return 1500;
            if (y >= -9 && y <= -1) return 1100;
            return 1300;
        }

        /// <summary>
        /// Evvovik / 21 CFR 1020 phantom, seen on the sagittal (x-z) slice: cylinder along z (R 30, 1000)
        /// with a PA6 block (800) at x -34..-26, z -16..-6 and a POM block (1300) at x 6.6..20, z 0..16,
        /// whose left face is the MTF edge.
        /// </summary>
        public static double Evvovik(double x, double y, double z)
        {
            if (Math.Abs(y) <= 5 && x >= -34 && x <= -26 && z >= -16 && z <= -6) return 800;
            if (x * x + y * y > 30 * 30) return 0;
            if (Math.Abs(y) <= 5 && x >= 6.6 && x <= 20 && z >= 0 && z <= 16) return 1300;
            return 1000;
        }

        /// <summary>
        /// Writes name.mhd and name.raw (MET_USHORT or MET_FLOAT, size³ voxels of spacing mm) into dir and
        /// returns the .mhd path. The structures are blurred by a Gaussian of blur voxels (edge sharpness),
        /// then noise is added.
        /// </summary>
        public static string WriteVolume(string dir, string name, Func<double, double, double, double> density,
            double noise, double blur = 1, bool asFloat = false, string elementType = null, int seed = 1,
            int size = Size, double spacing = Spacing)
        {
            Directory.CreateDirectory(dir);
            double Mm(int index) => (index + 0.5 - size / 2.0) * spacing;
            var volume = new float[size * size * size];
            // z planes are filled in parallel.
            Parallel.For(0, size, k =>
            {
                for (int j = 0, at = k * size * size; j < size; j++)
                    for (int i = 0; i < size; i++)
                        volume[at++] = (float)density(Mm(i), Mm(j), Mm(k));
            });
            if (blur > 0)
            {
                Blur(volume, size, 1, blur);
                Blur(volume, size, size, blur);
                Blur(volume, size, size * size, blur);
            }

            int bytes = asFloat ? 4 : 2;
            var data = new byte[volume.Length * bytes];
            // Each z plane draws its noise from its own seeded generator.
            Parallel.For(0, size, k =>
            {
                var random = new Random(seed * size + k);
                for (int at = k * size * size; at < (k + 1) * size * size; at++)
                {
                    double v = volume[at] + noise * Gauss(random);
                    if (asFloat)
                        BitConverter.TryWriteBytes(new Span<byte>(data, at * 4, 4), (float)v);
                    else
                        BitConverter.TryWriteBytes(new Span<byte>(data, at * 2, 2), (ushort)Math.Clamp(Math.Round(v), 0, 65535));
                }
            });
            File.WriteAllBytes(Path.Combine(dir, name + ".raw"), data);

            string step = spacing.ToString(CultureInfo.InvariantCulture);
            string offset = (-size * spacing / 2).ToString(CultureInfo.InvariantCulture);
            string mhd = Path.Combine(dir, name + ".mhd");
            File.WriteAllText(mhd,
                "NDims = 3\n" +
                $"DimSize = {size} {size} {size}\n" +
                $"ElementSpacing = {step} {step} {step}\n" +
                $"ElementSize = {step} {step} {step}\n" +
                $"Offset = {offset} {offset} {offset}\n" +
                $"ElementType = {elementType ?? (asFloat ? "MET_FLOAT" : "MET_USHORT")}\n" +
                "BinaryDataByteOrderMSB = False\n" +
                "CenterOfRotation = 0 0 0\n" +
                "StructureElementZPosMM = 0\n" +
                "StructureOffset = -250\n" +
                $"ElementDataFile = {name}.raw\n");
            return mhd;
        }

        /// <summary>
        /// Writes a 200x200 16-bit projection (0.5 mm pixels): 2000 with a 60 mm disc of 1000 in the
        /// middle, plus noise. Returns its path.
        /// </summary>
        public static string WriteProjection(string dir, string name, double noise, int seed = 2)
        {
            Directory.CreateDirectory(dir);
            const int n = 200;
            var random = new Random(seed);
            string path = Path.Combine(dir, name + ".tif");
            using (var tiff = Tiff.Open(path, "w"))
            {
                tiff.SetField(TiffTag.IMAGEWIDTH, n);
                tiff.SetField(TiffTag.IMAGELENGTH, n);
                tiff.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                tiff.SetField(TiffTag.BITSPERSAMPLE, 16);
                tiff.SetField(TiffTag.SAMPLEFORMAT, SampleFormat.UINT);
                tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISBLACK);
                tiff.SetField(TiffTag.ROWSPERSTRIP, n);
                tiff.SetField(TiffTag.XRESOLUTION, 20f);
                tiff.SetField(TiffTag.YRESOLUTION, 20f);
                tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.CENTIMETER);
                var line = new byte[n * 2];
                for (int row = 0; row < n; row++)
                {
                    for (int col = 0; col < n; col++)
                    {
                        double x = (col - n / 2) * 0.5, y = (row - n / 2) * 0.5;
                        double v = (x * x + y * y < 30 * 30 ? 1000 : 2000) + noise * Gauss(random);
                        BitConverter.TryWriteBytes(new Span<byte>(line, col * 2, 2), (ushort)Math.Clamp(Math.Round(v), 0, 65535));
                    }
                    tiff.WriteScanline(line, row);
                }
            }
            return path;
        }

        /// <summary>
        /// Gaussian blur (sigma in voxels) along the axis whose neighbours lie stride elements apart.
        /// </summary>
        private static void Blur(float[] volume, int size, int stride, double sigma)
        {
            int radius = (int)Math.Ceiling(3 * sigma);
            var kernel = new double[2 * radius + 1];
            for (int r = -radius; r <= radius; r++) kernel[r + radius] = Math.Exp(-r * r / (2 * sigma * sigma));
            double sum = 0;
            foreach (var w in kernel) sum += w;
            // Line index b * stride + i starts at element b * stride * size + i; lines are blurred in parallel.
            Parallel.For(0, volume.Length / size, index =>
            {
                int start = index / stride * stride * size + index % stride;
                var line = new float[size];
                for (int n = 0; n < size; n++) line[n] = volume[start + n * stride];
                for (int n = 0; n < size; n++)
                {
                    double v = 0;
                    for (int r = -radius; r <= radius; r++) v += kernel[r + radius] * line[Math.Clamp(n + r, 0, size - 1)];
                    volume[start + n * stride] = (float)(v / sum);
                }
            });
        }

        private static double Gauss(Random random) =>
            Math.Sqrt(-2 * Math.Log(1 - random.NextDouble())) * Math.Cos(2 * Math.PI * random.NextDouble());
    }
}
