/*
 * Fixed-capacity first-in first-out store of images that holds its own claim on each stored image
 * and releases that claim when the image leaves, either through overflow in Add or through Clear.
 */
using System.Collections.Generic;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;

namespace Evvovik.DataProcessing.Plugins.SPCSFrameCorrections
{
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

        /// <summary>
        /// Keeps its own reference on the image; when full, the oldest image is dropped and released.
        /// </summary>
        public void Add(TI image)
        {
            // Drops the oldest until there is room; e.g. capacity 3 holding 3 images drops one
            // before the fourth is queued. A capacity of 0 or less still keeps the newest image,
            // since the loop stops on an empty queue.
            while (_cache.Count > 0 && _cache.Count >= Capacity)
            {
                _cache.Dequeue().Release("ImageRingBuffer");
            }
            image.Claim("ImageRingBuffer");
            _cache.Enqueue(image);
        }

        public void Clear()
        {
            while (_cache.Count > 0)
            {
                _cache.Dequeue().Release("ImageRingBuffer");
            }
        }
    }
}
