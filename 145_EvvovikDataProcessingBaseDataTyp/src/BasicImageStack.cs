using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;

namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// Basic Implementation of a single plane stack
    /// </summary>
    /// <typeparam name="T">pixel type</typeparam>
    public partial class BasicImageStack<T, TSliceType, ITSliceType> : DPDataObject, IImageStack<T, ITSliceType>
        where TSliceType : class, ITSliceType
        where ITSliceType : IImage<T>
    {
        /// <summary>
        /// The slices of the stack
        /// </summary>
        private ITSliceType[] _imageSlices;

        /// <summary>
        /// Can be set if the _imageSlices were initialized on top of one array
        /// </summary>
        private T[] _blobData;

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicImageStack{T, TSliceType, ITSliceType}"/> class.
        /// Initializes a stack with all nullpointer
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="sliceCount"></param>
        public BasicImageStack(int width, int height, int sliceCount)
        {
            // Slots start as null. Some callers (At, Set, GetSlice) do not skip null
            // slots, while the enumerators and NeedsCopy do.
            Width = width;
            Height = height;
            SliceCount = sliceCount;

            _imageSlices = new ITSliceType[sliceCount];
        }

        /// <inheritdoc />
        public override bool NeedsCopy =>
            // it needs a copy if it needs a copy (c'mon) or if the image data is not contiguous and
            // any of the slices allocated its data
            base.NeedsCopy ||
            (!IsContiguous && _imageSlices.Any(slice => slice != null && slice.Allocated));

        /// <summary>
        /// </summary>
        /// <param name="input"></param>
        /// <typeparam name="T2"></typeparam>
        /// <typeparam name="T2SliceType"></typeparam>
        /// <returns></returns>
        public static BasicImageStack<T, TSliceType, ITSliceType>
        CreateFromOtherType<T2, T2SliceType>(IImageStack<T2, T2SliceType> input)
        {
            // itereate over all slices and do a normal conversion
            BasicImageStack<T, TSliceType, ITSliceType> result =
                new BasicImageStack<T, TSliceType, ITSliceType>(input.Width, input.Height, input.SliceCount);

            // Each converted slice is stored and then released once with the "CreateFromOtherType"
            // tag. The stack is expected to hold its own claim through SetSlice.
            for (int i = 0; i < input.SliceCount; i++)
            {
                IImage<T> slice = ImageGenericConverter.ConvertImage<T2, T>(input.GetSlice(i) as IImage<T2>);
                result.SetSlice(i, (ITSliceType)slice);
                slice.Release("CreateFromOtherType");
            }

            // When the source is one contiguous block, the converted slices are moved onto a
            // single converted array as well, so the result matches the source layout. The
            // result's _blobData is not set, so IsContiguous is still false for it.
            if (input.IsContiguous)
            {
                var dataContigous = Array.ConvertAll(
                    input.GetContiguousData(),
                    x => (T)Convert.ChangeType(x, typeof(T)));
                int idxValue = 0;
                // For example, with width 4 and height 3 each slice covers 12 elements, so slice k
                // starts at offset 12*k.
                int singleSliceSize = result.Width * result.Height;

                foreach (var i in result.GetISlices())
                {
                    i.DataView = new ArraySegment<T>(dataContigous, idxValue, singleSliceSize);
                    idxValue += singleSliceSize;
                }
            }

            foreach (var v in input.MetaDataIndices)
            {
                result.SetMetaDataIndex(v.Key, v.Value);
            }

            return result;
        }

        /// <inheritdoc />
        public int SliceCount { get; protected set; }

        /// <inheritdoc />
        public int Width { get; protected set; }

        /// <inheritdoc />
        public int Height { get; protected set; }

        /// <inheritdoc />
        public T At(int x, int y, int z)
        {
            // z selects the slice and is not range-checked here; a null slot throws.
            return _imageSlices[z].At(x, y);
        }

        /// <inheritdoc />
        /// <summary>
        /// Gets a single slice from the stack
        /// </summary>
        /// <param name="sliceNo">slice index</param>
        /// <returns>reference to slice</returns>
        public ITSliceType GetSlice(int sliceNo)
        {
            return _imageSlices[sliceNo];
        }

        /// <inheritdoc/>
        /// <summary>
        /// Gets all slices of the stack.
        /// </summary>
        /// <returns>enumerator over all the slices</returns>
        public IEnumerable<ITSliceType> GetSlices()
        {
            foreach (var slice in _imageSlices)
            {
                if (slice != null)
                {
                    yield return slice;
                }
            }
        }

        /// <inheritdoc/>
        public IEnumerable<ITSliceType> GetSliceSegment(int offset, int count)
        {
            // The ArraySegment constructor throws if offset + count goes past the slice array.
            // Null slots are skipped, so fewer than count items can be returned.
            foreach (var slice in new ArraySegment<ITSliceType>(_imageSlices, offset, count))
            {
                if (slice != null)
                {
                    yield return slice;
                }
            }
        }

        /// <inheritdoc />
        public IEnumerable<IImage<T>> GetISlices()
        {
            foreach (var slice in _imageSlices)
            {
                IImage<T> image = (IImage<T>)slice;
                if (image != null)
                {
                    yield return image;
                }
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Is the pointed based layout of the image stack contiguous
        /// </summary>
        public bool IsContiguous => _blobData != null;

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="z">The z.</param>
        /// <param name="value">The value.</param>
        public void Set(int x, int y, int z, T value)
        {
            _imageSlices[z].Set(x, y, value);
        }

        /// <inheritdoc />
        /// <summary>
        ///     Replace a complete slice with a new one
        /// New slice does not need to be the same size but it is advised that
        /// resolution ratio and image pixel size stays the same (if not
        /// present in the image it is best to just keep the ratio of width
        /// to height the same).
        ///  NOTE: This call will replace the internal slice per reference
        /// this means that this slice is not owned by this object anymore!
        /// If you want to explicitly copy the data into the image slice
        /// rational of another use GetSlice(...) and CopyTo(),
        ///   for examples implementation details.
        /// </summary>
        /// <param name="sliceNo">slice to change</param>
        /// <param name="slice">new slice</param>
        public virtual void SetSlice(int sliceNo, ITSliceType slice)
        {
            SetSlice(sliceNo, slice, true);
        }

        /// <summary>
        /// Locks both images pixel accessors for read AND
        /// write. This function is useful if write access to image data is
        /// required by an algorithm.
        /// </summary>
        /// <returns>composite of read and write exclusive locks.</returns>
        public virtual IPixelAccessor<T> Lock()
        {
            if (IsContiguous)
            {
                // In contiguous mode one accessor covers the whole blob; otherwise a composite
                // accessor is built over the non-null slices only.
                return new PixelAccessor<T>(0, Width, Height, SliceCount, _blobData);
            }

            return new PixelAccessorArray<T>(this.GetISlices());
        }

        /// <summary>
        /// Gets the contiguous data.
        /// If class instance encapsulates data in a single array, data array is returned.
        /// For other storages on "slice-per-slice" basis all image data is copied to new
        /// single array.
        /// </summary>
        /// <returns></returns>
        public T[] GetContiguousData()
        {
            if (IsContiguous)
            {
                // Returns the stack's own blob and not a copy, so writing to it changes the
                // slices.
                return _blobData;
            }

            // for non contiguous data we can get the necessary memory in one call!
            MiscStaticTools.CheckArraySize<T>(Width, Height, SliceCount);

            try
            {
                // The size is Width*Height*SliceCount; for example 512*512*400 gives 104,857,600
                // elements. A failed allocation returns null instead of throwing.
                T[] arrayOfData = new T[Width * Height * SliceCount];
                CopyAllData(arrayOfData);
                return arrayOfData;
            }
            catch (OutOfMemoryException)
            {
                // out of memory error... damn
                return null;
            }
            catch (OverflowException)
            {
                // array size tells us that we can not create an array
                return null;
            }
        }

        /// <summary>
        /// Copies all data of all slices of an image stack into a existing T array
        /// </summary>
        /// <param name="existingArray"></param>
        public void CopyAllData(T[] existingArray)
        {
            var arraySize = Width * Height * SliceCount;
            // The target may be larger than the data; only the first Width*Height*SliceCount
            // elements are written.
            if (existingArray.Length < arraySize)
            {
                throw new InsufficientMemoryException("Not enough memory in ref existingArray");
            }

            int lastOffset = 0;
            int singleSliceSize = Width * Height;
            foreach (IImage<T> image in _imageSlices)
            {
                // Null slots and slices that are not allocated still move the offset forward, so
                // their part of the target keeps whatever it held before.
                if (image != null && image.Allocated)
                {
                    ArraySegment<T> dataView = image.DataView;
                    // Copies exactly one slice size from each view, which assumes every slice is
                    // Width by Height.
                    Array.Copy(dataView.Array, dataView.Offset, existingArray, lastOffset, singleSliceSize);
                }

                lastOffset += singleSliceSize;
            }
        }

        /// <summary>
        /// Makes the data contiguous.
        /// </summary>
        /// <returns></returns>
        public bool MakeContiguous()
        {
            if (IsContiguous)
            {
                return true;
            }

            // Copies all slices into one new array before the views are moved, so the pixel data
            // is kept.
            T[] bulkData = GetContiguousData();
            if (bulkData == null)
            {
                // no memory to make data contiguous
                return false;
            }

            // lets do that!
            int lastOffset = 0, singleSliceSize = Width * Height;

            // now simply reset the array segments to this offset
            foreach (IImage<T> image in _imageSlices)
            {
                // reset to our bulk array if segment matches our size; a null slot keeps its part
                if (image != null)
                {
                    image.DataView = new ArraySegment<T>(bulkData, lastOffset, singleSliceSize);
                }
                lastOffset += singleSliceSize;
            }

            // Setting the blob is what turns IsContiguous on; this must come after the views have
            // been moved onto it.
            _blobData = bulkData;

            return true;
        }

        /// <summary>
        /// Makes the data sliced.
        /// </summary>
        /// <returns></returns>
        public bool MakeSliced()
        {
            // easy... already sliced...
            if (!IsContiguous)
            {
                return true;
            }

            // In contiguous mode this returns the blob itself, so the copies below come from the
            // shared array.
            var contiguousData = GetContiguousData();
            if (contiguousData == null)
            {
                // not enough memory to convert into non contiguous structure...

                return false;
            }

            // now copy every slice into a different array
            int singleSliceSize = Width * Height;

            // now simply reset the array segments to this offset
            foreach (var image in GetISlices())
            {
                ArraySegment<T> dataView = image.DataView;
                T[] sliceData = new T[singleSliceSize];
                Array.Copy(dataView.Array, dataView.Offset, sliceData, 0, singleSliceSize);
                image.DataView = new ArraySegment<T>(sliceData);
            }

            // Clearing the blob switches IsContiguous off only after every slice has its own
            // array.
            _blobData = null;

            return true;
        }

        /// <summary>
        ///     Creates a one off image stack from a set of slices.
        ///     This function returns null if there a no slices to work with.
        /// </summary>
        /// <param name="claim">
        ///     True if the the slices should be claimed by this class.
        ///     If they are not claimed the creator is responsible for their life cycles.
        /// </param>
        /// <param name="slices">Slices to craft the image with.</param>
        /// <returns>Image stack or null if there are no slices.</returns>
        public virtual IImageStack<T, ITSliceType> Create(IEnumerable<ITSliceType> slices, bool claim = true)
        {
            // Any() enumerates slices once and the constructor enumerates it again, so a sequence
            // that can be read only once would arrive empty.
            if (slices == null || !slices.Any())
            {
                return null;
            }

            return new BasicImageStack<T, TSliceType, ITSliceType>(slices, claim);
        }

        /// <summary>
        /// Size of a single slice of the stack
        /// </summary>
        public IImageSize Size
        {
            // A new ImageSize is built on each read; it describes one slice, not the whole stack.
            get => new ImageSize(Width, Height);
            protected set
            {
                // The protected setter changes the dimensions only; existing slices and the blob
                // are not resized.
                Width = value.Width;
                Height = value.Height;
            }
        }

        /// <summary>
        /// Checks whether two slices have the same width and height.
        /// </summary>
        /// <param name="first">first slice</param>
        /// <param name="second">second slice</param>
        /// <returns>true if both slices have the same size</returns>
        internal static bool HaveSameSize(ITSliceType first, ITSliceType second)
        {
            return first.Width == second.Width && first.Height == second.Height;
        }
    }
}
