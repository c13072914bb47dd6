using System;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.ImageBlender
{
    /// <summary>
    /// Pixel arithmetic between equally sized ROIs of two images.
    /// </summary>
    public class ImageBlenderWrapper : IDisposable
    {
        /// <summary>
        /// dest ROI = src1 ROI - src2 ROI (ushort results are clipped at 0).
        /// </summary>
        public unsafe void Subtract(IPixelAccessor<float> src1, IRoi roi1, IPixelAccessor<float> src2, IRoi roi2, IPixelAccessor<float> dest, IRoi roiDest)
        {
            // Indices are row-major with each image's own width as row pitch; all three ROIs are
            // walked with the destination ROI's size.
            float* a = (float*)src1.DataPointer, b = (float*)src2.DataPointer, d = (float*)dest.DataPointer;
            for (int y = 0; y < roiDest.Height; y++)
            {
                for (int x = 0; x < roiDest.Width; x++)
                {
                    d[(roiDest.Y + y) * dest.Width + roiDest.X + x] =
                        a[(roi1.Y + y) * src1.Width + roi1.X + x] - b[(roi2.Y + y) * src2.Width + roi2.X + x];
                }
            }
        }

        public unsafe void Subtract(IPixelAccessor<ushort> src1, IRoi roi1, IPixelAccessor<ushort> src2, IRoi roi2, IPixelAccessor<ushort> dest, IRoi roiDest)
        {
            ushort* a = (ushort*)src1.DataPointer, b = (ushort*)src2.DataPointer, d = (ushort*)dest.DataPointer;
            for (int y = 0; y < roiDest.Height; y++)
            {
                for (int x = 0; x < roiDest.Width; x++)
                {
                    // Computed in int so a negative difference clips to 0 instead of wrapping.
                    // Example: 10 - 30 gives 0, not 65516.
                    int v = a[(roi1.Y + y) * src1.Width + roi1.X + x] - b[(roi2.Y + y) * src2.Width + roi2.X + x];
                    d[(roiDest.Y + y) * dest.Width + roiDest.X + x] = (ushort)Math.Max(0, v);
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
