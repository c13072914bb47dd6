using System;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.Utilities.Wrapper
{
    /// <summary>
    /// Converts float pixels to ushort, rounded to nearest and clamped to 0..65535.
    /// </summary>
    public class ConvertToUshortWrapper
    {
        public unsafe bool ConvertImage(IPixelAccessor<float> source, IPixelAccessor<ushort> destination)
        {
            if (source == null || destination == null || source.DataPointer == IntPtr.Zero || destination.DataPointer == IntPtr.Zero)
                return false;

            long count = (long)source.Width * source.Height * Math.Max(1, source.SliceCount);
            if (count != (long)destination.Width * destination.Height * Math.Max(1, destination.SliceCount))
                return false;

            float* src = (float*)source.DataPointer;
            ushort* dst = (ushort*)destination.DataPointer;
            for (long i = 0; i < count; i++)
            {
                float value = src[i];
                dst[i] = value >= ushort.MaxValue ? ushort.MaxValue : value > 0 ? (ushort)(value + 0.5f) : (ushort)0;
            }
            return true;
        }
    }
}
