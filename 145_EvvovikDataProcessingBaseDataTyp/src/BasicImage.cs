/*
 * Holds a two-dimensional image as a row-major T array of Width * Height elements, which may be a
 * window starting at DataOffset inside a larger shared array. Width and Height must be set before
 * pixel data is assigned, because the Data and DataView setters check the length against their
 * product; the constructors follow that order and give each image a full-size ROI. The allocated
 * flag gates Data, CRC and Lock: Allocate or a data setter turns it on, and Clean turns it off.
 * The CRC is computed on first read and cached until Data, DataView or Set changes the pixels. The
 * static helpers store metadata indices under lower-case keys.
 */
namespace Evvovik.DataProcessing.Base.DataTypes
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading;
    using Exceptions;
    using Evvovik.DataProcessing.Base.Interfaces;
    using Evvovik.DataProcessing.Tools.CommonUtils;

    /// <summary>
    /// Generic image
    /// </summary>
    /// <typeparam name="T">Datatype of the image: ushort or float</typeparam>
    public class BasicImage<T> : DPDataObject, IImage<T>
    {
        #region variables

        /// <summary>
        /// Set by every public constructor except a copy of an unallocated source, and by Allocate
        /// and both data setters; only Clean clears it.
        /// </summary>
        private bool _allocated;
        /// <summary>
        /// Bit depth an image reports when its creator never sets BitDepth.
        /// </summary>
        private int _bitDepth = 16;

        /// <summary>
        /// crc code for image
        /// </summary>
        private ulong _crc;

        /// <summary>
        /// the unique GUID
        /// </summary>
        private Guid _guid;

        private int _height;
        private T[] _imgData;

        private int _originalHeight;
        private int _originalWidth;
        private float _pixelSizeX;
        private float _pixelSizeY;
        /// <summary>
        /// Index in _imgData of the image's first pixel. It is nonzero only after the DataView
        /// setter places the image inside a larger array.
        /// </summary>
        private int _dataOffset;
        /// <summary>
        /// location and size in pixel of image part
        /// </summary>
        private IRoi _roi;
        private int _width;

        #endregion variables

        #region constructors

        /// <summary>
        /// standard constructor
        /// </summary>
        /// <param name="width">width of the image to create</param>
        /// <param name="height">height of the image to create</param>
        public BasicImage(int width, int height)
            : this()
        {
            Width = width;
            Height = height;
            // CheckSize runs before any array is created, so a width and height whose product is
            // too large throw ArgumentOutOfRangeException instead of attempting the allocation.
            CheckSize();
            Roi = new BasicRoi(0, 0, width, height);
            // With non-negative sizes, CheckSize has already capped the product below
            // int.MaxValue, so this int multiplication stays in range.
            var imgSize = Width * Height;
            try
            {
                _imgData = new T[imgSize];
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (OverflowException)
            {
                throw;
            }

            _imgData.Initialize();
            _allocated = true;
        }

        /// <summary>
        /// standard constructor
        /// </summary>
        /// <param name="width">width of the image to create</param>
        /// <param name="height">height of the image to create</param>
        /// <param name="imgData">System.Array memory block containing the data for the image</param>
        public BasicImage(int width, int height, T[] imgData)
            : this()
        {
            Width = width;
            Height = height;
            CheckSize();
            Roi = new BasicRoi(0, 0, width, height);
            // Goes through the Data setter, so imgData must be non-null and hold exactly width *
            // height elements, or a DataProcessingException is thrown. The array is stored by
            // reference, not copied.
            Data = imgData;
            _allocated = true;
        }

        /// <summary>
        /// standard constructor
        /// </summary>
        /// <param name="width">width of the image to create</param>
        /// <param name="height">height of the image to create</param>
        /// <param name="imgPtr">pointer handle to the data</param>
        public BasicImage(int width, int height, IntPtr imgPtr)
            : this()
        {
            Width = width;
            Height = height;
            CheckSize();
            Roi = new BasicRoi(0, 0, width, height);
            // imgPtr must be a GCHandle turned into an IntPtr whose target is a byte array. width
            // * height * sizeof(T) bytes are copied from its start into a new array; for example,
            // a 4x3 ushort image copies 24 bytes. The handle is neither kept nor freed here.
            var handle = GCHandle.FromIntPtr(imgPtr);
            _imgData = new T[width * height];
            Buffer.BlockCopy((byte[])handle.Target, 0, _imgData, 0,
                width*height*Marshal.SizeOf(typeof(T)));
            _allocated = true;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="rhs">the right hand side variable for the constructor</param>
        public BasicImage(IImage<T> rhs)
            : this()
        {
            if (rhs == null)
            {
                throw new ArgumentNullException("rhs");
            }

            // Width and Height are set first because the Data assignment below checks its length
            // against them.
            Width = rhs.Width;
            Height = rhs.Height;
            OriginalWidth = rhs.OriginalWidth;
            OriginalHeight = rhs.OriginalHeight;
            CheckSize();

            // A source without a ROI gets a full-image ROI. Otherwise the ROI is copied into a new
            // BasicRoi, so the two images do not share it.
            if (rhs.Roi == null)
            {
                Roi = new BasicRoi(0, 0, Width, Height);
            }
            else
            {
                Roi = new BasicRoi(rhs.Roi);
            }

            Offset = rhs.Offset;

            // An unallocated source yields an unallocated copy with no pixel buffer.
            if (rhs.Allocated)
            {
                Data = new T[Width * Height];
                if (rhs.Data != null)
                {
                    // Copying through DataView takes only the source's own slice. A source that is
                    // a view at offset 1000 in a stack array still lands at index 0 of a fresh
                    // Width * Height array, and DataOffset here stays 0.
                    var rhsView = rhs.DataView;
                    Array.Copy(rhsView.Array, rhsView.Offset, Data, 0, rhsView.Count);
                }

                Allocated = true;
            }
            BitDepth = rhs.BitDepth;
            PixelSizeX = rhs.PixelSizeX;
            PixelSizeY = rhs.PixelSizeY;
            IsPostProcessed = rhs.IsPostProcessed;

            // Metadata indices are copied entry by entry, and only when the source is also a data
            // object.
            if (rhs is IDPDataObject)
            {
                var metaDataobject = (IDPDataObject)rhs;
                foreach (var entry in metaDataobject.MetaDataIndices)
                {
                    SetMetaDataIndex(entry.Key, entry.Value);
                }
            }
        }

        /// <summary>
        /// standard constructor
        /// </summary>
        protected BasicImage()
        { 
            // The GUID is fixed for each instance and appears in the exception messages of the
            // size and data members; the other constructors chain here first, so it exists before
            // those setters run.
            _guid = Guid.NewGuid();
            // Every image starts with one claim owned by its creator (set by DPDataObject).
            IsPostProcessed = false;
        }

        #endregion constructors

        #region IImage<T> Members

        public bool Allocated
        {
            get
            {
                return _allocated;
            }
            private set
            {
                _allocated = value;
            }
        }

        public int BitDepth
        {
            get
            {
                return _bitDepth;
            }
            set
            {
                // The condition is value > 0, stricter than the >= 0 used by the size and
                // pixel-size properties.
                _bitDepth = MiscStaticTools.PropertyCheck(value, value > 0,
                    "BitDepth has to be > 0");
            }
        }

        public decimal CRC
        {
            get
            {
                // Reading the CRC of an unallocated image throws InvalidOperationException rather
                // than returning a value.
                if (!_allocated)
                {
                    throw new InvalidOperationException(string.Format(
                        "CRC({0}): Image Data has not been allocated", _guid));
                }

                // A stored zero triggers computation over the bytes from GetDataAsByteArray, which
                // means only this image's slice. The result stays cached until Data, DataView or
                // Set resets it; writes made straight into the array returned by Data leave the
                // cached value as it is.
                if (_crc == 0)
                {
                    var crc32 = new CRC32(0xEDB88320);
                    var buffer = GetDataAsByteArray();

                    _crc = (ulong)crc32.Compute(buffer, buffer.Length);
                }

                return _crc;
            }
        }

        public T[] Data
        {
            get
            {
                if (!_allocated)
                {
                    throw new InvalidOperationException(string.Format(
                        "Data({0}): Image Data has not been allocated", _guid));
                }
                // Returns the whole backing array. When DataOffset is nonzero the image's pixels
                // start there, so index through DataView or At rather than from 0.
                return _imgData;
            }
            set
            {
                // Example: a 4x3 image accepts only a 12-element array. The setter replaces the
                // buffer by reference, resets the offset to 0, clears the cached CRC and marks the
                // image allocated.
                var imgSize = Width * Height;
                if (value != null && value.Length == imgSize)
                {
                    _imgData = value;
                    _dataOffset = 0;
                    _crc = 0;
                    _allocated = true;
                }
                else
                {
                    throw new DataProcessingException(string.Format(
                        "{0} : Image data has not the correct size {1}",
                        _guid, imgSize));
                }
            }
        }

        public Guid GUID
        {
            get { return _guid; }
        }

        public int Height
        {
            get
            {
                return _height;
            }
            set
            {
                // Changing Height or Width leaves the existing buffer untouched; Allocate or a new
                // Data value is needed to get a buffer of the new size.
                _height = MiscStaticTools.PropertyCheck(value, value >= 0, 
                    string.Format("{0} : Height must be >= 0", _guid));
            }
        }

        public bool IsPostProcessed { get; set; }

        public T Offset
        { get; set; }

        public int OriginalHeight
        {
            get
            {
                return _originalHeight;
            }
            set
            {
                _originalHeight = MiscStaticTools.PropertyCheck(value, value >= 0, 
                    string.Format("{0} : OriginalHeight must be >= 0", _guid));
            }
        }

        public int OriginalWidth
        {
            get
            {
                return _originalWidth;
            }
            set
            {
                _originalWidth = MiscStaticTools.PropertyCheck(value, value >= 0, 
                    string.Format("{0} : OriginalWidth must be >= 0", _guid));
            }
        }

        /// <summary>
        /// x resolution or pixel size in mm
        /// </summary>
        public float PixelSizeX
        {
            get
            {
                return _pixelSizeX;
            }
            set
            {
                _pixelSizeX = MiscStaticTools.PropertyCheck(value, value >= 0, 
                    "PixelSizeX has to be >= 0");
            }
        }

        /// <summary>
        /// y resolution or pixel size in mm
        /// </summary>
        public float PixelSizeY
        {
            get
            {
                return _pixelSizeY;
            }
            set
            {
                _pixelSizeY = MiscStaticTools.PropertyCheck(value, value >= 0, 
                    "PixelSizeY has to be >= 0");
            }
        }

        public IRoi Roi
        {
            get
            {
                return _roi;
            }
            set
            {
                // Null is refused, so after any public constructor, all of which set a ROI, Roi is
                // never null.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                _roi = value;
            }
        }

        public int Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = MiscStaticTools.PropertyCheck(value, value >= 0, 
                    string.Format("{0} : Width must be >= 0", _guid));
            }
        }

        public int DataOffset
        {
            get { return _dataOffset; }
        }

        public ArraySegment<T> DataView
        {
            get
            {
                // Reads through Data, so it throws when the image is unallocated. The segment
                // starts at DataOffset and spans Width * Height elements.
                return new ArraySegment<T>(Data, _dataOffset, Width * Height);
            }
            set
            {
                // A view must hold exactly one image; it may lie inside a larger array (stack blob).
                if (value.Array == null || value.Count != Width * Height)
                {
                    throw new DataProcessingException(string.Format(
                        "{0} : Image data view has not the correct size {1}",
                        _guid, Width * Height));
                }
                // The offset is taken from the segment. For example, the third 100x100 image in a
                // stack array uses offset 20000, and the array is shared, not copied.
                _imgData = value.Array;
                _dataOffset = value.Offset;
                _crc = 0;
                _allocated = true;
            }
        }

        public IPixelSize PixelSize
        {
            // A new PixelSize is built from the two floats on each read, so changing the returned
            // object does not alter this image.
            get { return new PixelSize(PixelSizeX, PixelSizeY); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                // Both values go through the PixelSizeX and PixelSizeY checks; if the second check
                // throws, the first value has already been stored.
                PixelSizeX = value.Width;
                PixelSizeY = value.Height;
            }
        }

        public T At(int x, int y)
        {
            // Row-major index: with Width 4 and DataOffset 8, pixel (1, 2) is element 8 + 2*4 + 1
            // = 17. x and y are not checked against Width and Height, so an x past the row end
            // reads from the next row, and only the array bounds are enforced.
            return Data[_dataOffset + y * Width + x];
        }

        public void Set(int x, int y, T value)
        {
            Data[_dataOffset + y * Width + x] = value;
            // Clears the cached checksum, so the next CRC read covers the changed pixel.
            _crc = 0;
        }

        public IPixelAccessor<T> Lock()
        {
            // Returns null instead of throwing when no buffer is allocated, so callers must check
            // the result.
            return _allocated ? new PixelAccessor<T>(this) : null;
        }

        public virtual Dictionary<string, object> GetOutputInformation()
        {
            return new Dictionary<string, object>
            {
                { "Width", Width },
                { "Height", Height },
                { "BitDepth", BitDepth },
                { "Offset", Offset },
                { "OriginalWidth", OriginalWidth },
                { "OriginalHeight", OriginalHeight },
                { "PixelSizeX", PixelSizeX },
                { "PixelSizeY", PixelSizeY },
                { "Roi", Roi }
            };
        }

        #endregion IImage<T> Members

        #region static methods

        /// <summary>
        /// Returns an MetaData Index for the given key in MetaData. Returns -1 if key is not in Metadata
        /// </summary>
        /// <param name="metaData">Metadata dictionary</param>
        /// <param name="key">key</param>
        /// <returns>index if available</returns>
        public static int GetMetaDataIndex(Dictionary<string, int> metaData, string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            // Keys are lower-cased with the invariant culture, the same way SetMetaDataIndex
            // stores them, so "Width" and "WIDTH" find the same entry. A missing key yields -1.
            var lowerKey = key.ToLowerInvariant();

            if (metaData.ContainsKey(lowerKey))
            {
                return metaData[lowerKey];
            }
            return -1;
        }

        /// <summary>
        /// Stores an MetaData Index for the give key in MetaData
        /// </summary>
        /// <param name="metaData">Metadata dictionary</param>
        /// <param name="key">key</param>
        /// <param name="index">index</param>
        public static void SetMetaDataIndex(Dictionary<string, int> metaData, string key, int index)
        {
            if (metaData == null || key == null)
            {
                // When both arguments are null, the exception names key.
                throw new ArgumentNullException(key == null ? "key" : "metaData");
            }
            var lowerKey = key.ToLowerInvariant();

            // An existing key is overwritten, so the last index set for a key wins.
            if (metaData.ContainsKey(lowerKey))
            {
                metaData[lowerKey] = index;
            }
            else
            {
                metaData.Add(lowerKey, index);
            }
        }

        #endregion static methods

        #region methods

        /// <summary>
        /// allocates the image memory
        /// </summary>
        public virtual void Allocate()
        {
            CheckSize();
            var imgsize = Width * Height;

            // A buffer of exactly Width * Height elements is reused and zeroed; otherwise a new
            // one is created. A view into a larger stack array fails the length test, so it is
            // replaced by a private array and no longer touches the stack.
            if (_imgData != null && _imgData.Length == imgsize)
            {
                Array.Clear(_imgData, 0, _imgData.Length);
            }
            else
            {
                try
                {
                    _imgData = new T[imgsize];
                }
                catch (OutOfMemoryException)
                {
                    throw;
                }
                catch (OverflowException)
                {
                    throw;
                }
            }

            // In both branches the image now starts at index 0 of _imgData.
            _dataOffset = 0;
            _allocated = true;
        }

        /// <summary>
        /// deletes the image memory (e.g. to save memory space)
        /// </summary>
        void IImageInfo.Clean()
        {
            // The explicit interface member forwards to the protected override, so both routes
            // release the buffer the same way.
            Clean();
        }

        protected override void Clean()
        {
            // Drops only this image's reference, so a shared stack array stays reachable through
            // other views. Data, DataView and CRC throw until Allocate or a data setter runs
            // again.
            _imgData = null;
            _dataOffset = 0;
            _allocated = false;
        }

        /// <summary>
        /// get the image data as a byte array
        /// </summary>
        /// <returns>byte array containing the image data</returns>
        public virtual byte[] GetDataAsByteArray()
        {
            // Marshal.SizeOf gives the element size in bytes, and the byte offset is the element
            // offset times that size. For example, a 2x2 float image at element offset 4 copies 16
            // bytes starting at byte 16.
            var elementSize = Marshal.SizeOf(typeof(T));
            var view = DataView;
            var buffer = new byte[view.Count * elementSize];
            Buffer.BlockCopy(view.Array, view.Offset * elementSize, buffer, 0, buffer.Length);

            return buffer;
        }

        #endregion methods

        /// <summary>
        /// Checks the item Size of the image in case of image Buffer allocation 
        /// </summary>
        private void CheckSize()
        {
            // The product is computed in long, so it cannot wrap before the comparison. For
            // example, 50000 x 50000 = 2,500,000,000 is above the limit and throws. The exception
            // names height whichever dimension is large.
            if ((Width * (long)Height) > 0x7FFFFFC7)
            {
                throw new ArgumentOutOfRangeException("height", Height, string.Format(
                    "Unsupported height for width {0}.", Width));
            }
        }
    }
}
