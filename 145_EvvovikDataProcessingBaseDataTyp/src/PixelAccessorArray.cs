/*
 * Joins several equally sized images into one pixel accessor whose slices are every image's slices
 * placed end to end, in list order. The constructor locks each image, checks that sizes match, and
 * builds a flat table of slice pointers. Dispose releases the locks and can also run from the
 * finalizer.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Evvovik.DataProcessing.Base.Interfaces;

#endregion

namespace Evvovik.DataProcessing.Base.DataTypes
{
    public class PixelAccessorArray<T> : IPixelAccessor<T>, IDisposable
    {
        private IntPtr[] _dataPointerArray;

        private List<IPixelAccessor<T>> _accessors;

        public PixelAccessorArray(IEnumerable<IImage<T>> imageList)
        {
            _accessors = new List<IPixelAccessor<T>>();

            // Null or empty input leaves Width, Height and SliceCount at zero and the pointer
            // table null, so GetSlicePointer returns IntPtr.Zero for every slice.
            if (imageList == null || !imageList.Any())
            {
                return;
            }

            IImage<T> refImg = imageList.First();
            Width = refImg.Width;
            Height = refImg.Height;

            int slices = 0;
            
            try
            {
                foreach (var img in imageList)
                {
                    var accessor = img.Lock();
                    if (accessor == null)
                    {
                        throw new ArgumentOutOfRangeException("imageList", "imageList contains images without data");
                    }

                    // The accessor is stored before the size check so that a mismatched image's
                    // lock is still released in the catch block.
                    _accessors.Add(accessor);
                    slices += accessor.SliceCount;
                    if (accessor.Width != Width || accessor.Height != Height)
                    {
                        throw new ArgumentOutOfRangeException("imageList", "imageList contains images with different sizes");
                    }
                }

                // For example, images with 2 and 3 slices give five entries, and slice 0 of the
                // second image lands at index 2.
                _dataPointerArray = new IntPtr[slices];
                int index = 0;
                foreach (var accessor in _accessors)
                {
                    for (int j = 0; j < accessor.SliceCount; j++)
                    {
                        _dataPointerArray[index] = accessor.GetSlicePointer(j);
                        index++;
                    }
                }
            }
            catch (Exception)
            {
                // When any exception is thrown, the state should be as before entering this ctor
                // so we need to Dispose all acquired accessors
                foreach (var accessor in _accessors)
                {
                    accessor.Dispose();
                }
                _dataPointerArray = null;
                throw;
            }

            // The unmanaged size of T is used here, not any accessor's own PixelSize.
            PixelSize = Marshal.SizeOf(typeof(T));
            SliceCount = slices;
        }

        ~PixelAccessorArray()
        {
            Dispose();
        }

        public void Dispose()
        {
            // The exchange lets only the first of repeated or concurrent calls see a non-null
            // table and release the accessors; later calls return early.
            var dataPointer = Interlocked.Exchange(ref _dataPointerArray, null);
            if (dataPointer == null || _accessors == null)
            {
                return;
            }

            foreach (var accessor in _accessors)
            {
                accessor.Dispose();
            }
            _accessors.Clear();
            GC.SuppressFinalize(this);
        }

        public IntPtr GetSlicePointer(int slice)
        {
            if (slice >= 0 && slice < SliceCount)
            {
                return _dataPointerArray[slice];
            }

            return IntPtr.Zero;
        }

        public IntPtr DataPointer
        {
            get
            {
                // The call is only forwarded when exactly one image was wrapped; with zero or
                // several images the result is IntPtr.Zero.
                if (_accessors.Count == 1)
                {
                    return _accessors[0].DataPointer;
                }

                return IntPtr.Zero;
            }
        }
        
        public int PixelSize { get; }
        public int Width { get; }
        public int Height { get; }
        public int SliceCount { get; }
    }
}
