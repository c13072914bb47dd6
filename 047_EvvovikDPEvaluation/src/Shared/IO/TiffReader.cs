using System;
using System.IO;
using System.Threading.Tasks;

using BitMiracle.LibTiff.Classic;

using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Logging;

namespace Evvovik.DPEvaluation.Shared.IO
{
    /// <summary>
    /// Reads a projection image from a grayscale TIFF (16-bit unsigned or 32-bit float), or, when
    /// built with a file and frame geometry, the raw bytes of one page of a multi-page TIFF.
    /// </summary>
    public sealed class TiffReader : ITiffReader
    {
        private readonly string _path;
        private readonly int _frameBytes;

        public TiffReader(ILoggingService<TiffReader> log)
        {
            // Without a logger the reader creates its own.
            Log = log ?? new LoggingService<TiffReader>();
        }

        public TiffReader(string path, int width, int height, int bitDepth)
            : this(null)
        {
            _path = path;
            _frameBytes = width * height * bitDepth / 8;
        }

        private ILoggingService<TiffReader> Log { get; }

        /// <inheritdoc />
        public Task<IProjectionInfo> ReadTiffImageAsync(string path)
        {
            return Task.Run<IProjectionInfo>(() =>
            {
                using (var tiff = Open(path))
                {
                    int width = tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();
                    int height = tiff.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
                    // Missing tags fall back to the TIFF defaults: 1 bit and unsigned integer
                    // samples.
                    int bits = tiff.GetField(TiffTag.BITSPERSAMPLE)?[0].ToInt() ?? 1;
                    var format = (SampleFormat)(tiff.GetField(TiffTag.SAMPLEFORMAT)?[0].ToInt() ?? (int)SampleFormat.UINT);
                    // For example, 512 × 512 at 16 bits gives 524,288 bytes.
                    byte[] bytes = ReadPage(tiff, width * height * bits / 8);

                    // Resolution is stored in pixels per centimetre (see TiffWriter), so 10 / resolution
                    // is the pixel size in mm.
                    float resX = tiff.GetField(TiffTag.XRESOLUTION)?[0].ToFloat() ?? 0f;
                    float resY = tiff.GetField(TiffTag.YRESOLUTION)?[0].ToFloat() ?? 0f;

                    Log.Info($"Read projection '{path}': {width}x{height}, {bits} bit {format}");

                    // Only these two sample types are accepted. Anything else is logged above and
                    // then rejected.
                    if (bits == 16 && format == SampleFormat.UINT)
                    {
                        var data = new ushort[width * height];
                        Buffer.BlockCopy(bytes, 0, data, 0, bytes.Length);
                        return new ProjectionImage<ushort>(width, height, data) { PixelSizeX = ToMm(resX), PixelSizeY = ToMm(resY) };
                    }

                    if (bits == 32 && format == SampleFormat.IEEEFP)
                    {
                        var data = new float[width * height];
                        Buffer.BlockCopy(bytes, 0, data, 0, bytes.Length);
                        return new ProjectionImage<float>(width, height, data) { PixelSizeX = ToMm(resX), PixelSizeY = ToMm(resY) };
                    }

                    throw new NotSupportedException($"Unsupported TIFF sample type: {bits} bit {format} in '{path}'.");
                }
            });
        }

        /// <summary>
        /// Returns the bytes of page sliceNo.
        /// </summary>
        public ArraySegment<byte> GetSlice(short sliceNo)
        {
            using (var tiff = Open(_path))
            {
                // Pages count from zero. A number past the last page makes SetDirectory return
                // false.
                if (!tiff.SetDirectory(sliceNo))
                {
                    throw new ArgumentOutOfRangeException(nameof(sliceNo), $"TIFF '{_path}' has no page {sliceNo}.");
                }

                // The page is read with the geometry given to the constructor, not the page's own
                // size. Bytes past the page stay zero, and a larger page is cut off.
                return new ArraySegment<byte>(ReadPage(tiff, _frameBytes));
            }
        }

        private static Tiff Open(string path)
        {
            // Checked first so a missing file gives FileNotFoundException, rather than the null
            // that Tiff.Open returns for any failure.
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("File not found", path);
            }

            // The caller owns the handle and must dispose it.
            return Tiff.Open(path, "r") ?? throw new InvalidDataException($"'{path}' is not a readable TIFF file.");
        }

        private static byte[] ReadPage(Tiff tiff, int byteCount)
        {
            var result = new byte[byteCount];
            int height = tiff.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
            int lineSize = tiff.ScanlineSize();
            var line = new byte[lineSize];

            // The loop stops at the page height or at byteCount, whichever comes first. With a
            // line size of 1024 and byteCount 2500, rows 0 and 1 are copied whole and row 2 gives
            // 452 bytes.
            for (int row = 0; row < height && row * lineSize < byteCount; row++)
            {
                tiff.ReadScanline(line, row);
                Buffer.BlockCopy(line, 0, result, row * lineSize, Math.Min(lineSize, byteCount - row * lineSize));
            }

            return result;
        }

        private static float ToMm(float pixelsPerCm)
        {
            // 100 pixels per cm gives 0.1 mm. A missing or zero resolution gives 0, not infinity.
            return pixelsPerCm > 0 ? 10f / pixelsPerCm : 0f;
        }
    }
}
