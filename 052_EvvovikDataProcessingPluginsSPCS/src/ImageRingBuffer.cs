using System.Collections.Generic;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;

namespace Evvovik.DataProcessing.Plugins.SPCSFrameCorrections
{
    /// <summary>
    /// Image cache with a fixed capacity taken from the constructor; Count reports the images
    /// currently queued.
    /// </summary>
    public class ImageRingBuffer<TC, TI> : IImageCache<TC, TI> where TI : IImage<TC>
    {
        public IReadOnlyCollection<TI> Cache => _cache;

        public int Count => _cache.Count;

        public int Capacity { get; }

        private readonly Queue<TI> _cache = new Queue<TI>();

        public ImageRingBuffer(int maxCount)
        {
            Capacity = maxCount;
        }
    }
}
