/*
 * Converts a 16-bit grayscale bitmap into a frozen 8-bit Gray8 bitmap with the same size and DPI.
 * It copies the source pixels into a byte buffer and takes the divisor from MaxValue. It then
 * scales each row in parallel so that the divisor maps to 255.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Evvovik.DeviceManager.Common.Controls.ImageEditor
{
    /// <summary>
    /// Functions to convert bitmap sources.
    /// </summary>
    internal partial class BitmapSourceConverter
    {
        private readonly BitmapSource _source;

        public BitmapSourceConverter(BitmapSource source)
        {
            this._source = source;
        }

        internal BitmapSource NormalizeTiffTo8BitImage()
        {
            // The source must store 16 bits per pixel, because this stride is computed for Gray16.
            // Rounding the bits up to a whole byte gives 16 bits, or 2 bytes per pixel, so a width
            // of 100 gives an input stride of 200 and an output stride of 100.
            int inputStride = (_source.PixelWidth * ((PixelFormats.Gray16.BitsPerPixel + 7) & (~7))) / 8;
            int outputStride = (_source.PixelWidth * ((PixelFormats.Gray8.BitsPerPixel + 7) & (~7))) / 8;
            Debug.WriteLine("OutputImage stride: " + outputStride);
            byte[] outputPixels = new byte[outputStride * _source.PixelHeight];
            byte[] inputImage = new byte[_source.PixelHeight * inputStride];
            _source.CopyPixels(inputImage, inputStride, 0);

            ushort max = MaxValue(inputImage, _source.PixelHeight, _source.PixelWidth, inputStride);

            Parallel.For(0, _source.PixelHeight, (i) => {
                ushort[] temp = new ushort[_source.PixelWidth];
                // Copies one row of PixelWidth 2-byte pixels into a row-local ushort array. Each
                // parallel iteration allocates its own array and writes only its own output row,
                // so rows never share state.
                Buffer.BlockCopy(inputImage, i * inputStride, temp, 0, _source.PixelWidth * Marshal.SizeOf(typeof(GrayScale16Pixel)));
                for (int j = 0; j < _source.PixelWidth; j++)
                {
                    // A value equal to max becomes 255. With max 4000, a pixel of 2000 gives
                    // 127.5, which the byte cast truncates to 127.
                    outputPixels[i * outputStride + j] = (byte)((255.0 * temp[j] / (double)max));
                }
            });

            BitmapSource newSource;
            newSource = BitmapSource.Create(_source.PixelWidth, _source.PixelHeight, _source.DpiX, _source.DpiY, PixelFormats.Gray8, BitmapPalettes.Gray256, outputPixels, outputStride);
            // Freezing makes the new bitmap immutable, so other threads can use it.
            newSource.Freeze();
            return newSource;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct GrayScale16Pixel
        {
            public UInt16 GrayScale16;
        }
        [StructLayout(LayoutKind.Sequential)]
        private struct GrayScale8Pixel
        {
            public Byte GrayScale8;
        }
    }
}
