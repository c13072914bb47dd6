using System;
using System.Threading.Tasks;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.VolumeBlender
{
    /// <summary>
    /// Voxel-wise addition of two locked float volumes of the same size, accumulated into the first.
    /// </summary>
    public class VolumeBlenderWrapper : IDisposable
    {
        public unsafe void Add(IPixelAccessor<float> srcDest, IPixelAccessor<float> add)
        {
            int planeSize = srcDest.Width * srcDest.Height;
            Parallel.For(0, srcDest.SliceCount, z =>
            {
                float* dest = (float*)srcDest.GetSlicePointer(z);
                float* src = (float*)add.GetSlicePointer(z);
                for (int i = 0; i < planeSize; i++)
                    dest[i] += src[i];
            });
        }

        public void Dispose()
        {
        }
    }
}
