using System.Collections.Generic;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Tools.CommonUtils
{
    /// <summary>
    /// Collection of images for internal use or local reuse.
    /// It doesn't isolate more than the imageList and there is no thread safety.
    /// </summary>
    /// <typeparam name="TC">The type of data of the pixels. (e.g. int, float or double)</typeparam>
    /// <typeparam name="TI">The type of image the cache can contain. IImage can be used</typeparam>
    public class ImageCache<TC, TI> : IImageCache<TC, TI>
        where TI : IImage<TC>
    {
        private readonly int? _maxCount;
        private readonly List<TI> _cache = new List<TI>();

        /// <summary>
        /// This is the internal list itself, so callers see later additions and clears.
        /// </summary>
        public IReadOnlyCollection<TI> Cache
        {
            get { return _cache; }
        }

        public int Count
        {
            get { return _cache.Count; }
        }

        public ImageCache()
        {
            _maxCount = null;
        }

        /// <summary>
        /// maxCount is stored as given, with no range check. The parameterless constructor leaves
        /// it null.
        /// </summary>
        public ImageCache(int maxCount)
        {
            _maxCount = maxCount;
        }

        /// <summary>
        /// Adds the image; with a maximum count the oldest image is dropped when the cache is full.
        /// </summary>
        public void Add(TI image)
        {
            if (_maxCount.HasValue && _cache.Count >= _maxCount.Value && _cache.Count > 0)
            {
                _cache.RemoveAt(0);
            }
            _cache.Add(image);
        }

        public void Clear()
        {
            _cache.Clear();
        }
    }
}
