using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Base.DataTypes
{
    public partial class BasicImageStack<T, TSliceType, ITSliceType>
    {
        /// <summary>
        /// Builds a stack from the given slices (all of the first slice's size).
        /// With claim the stack takes its own reference on every slice; without, it takes over the caller's.
        /// </summary>
        public BasicImageStack(IEnumerable<ITSliceType> slices, bool claim = true)
        {
            if (slices == null)
            {
                throw new ArgumentNullException("slices");
            }
            var sliceArray = slices.ToArray();
            if (sliceArray.Length == 0)
            {
                throw new ArgumentException("At least one slice is required", "slices");
            }
            Width = sliceArray[0].Width;
            Height = sliceArray[0].Height;
            SliceCount = sliceArray.Length;
            _imageSlices = new ITSliceType[SliceCount];
            for (int i = 0; i < SliceCount; i++)
            {
                SetSlice(i, sliceArray[i], claim);
            }
        }

        /// <summary>
        /// Deep copy: every slice is copied by its own copy constructor, metadata indices are taken over.
        /// </summary>
        public BasicImageStack(BasicImageStack<T, TSliceType, ITSliceType> rhs)
            : this(CheckNotNull(rhs).Width, rhs.Height, rhs.SliceCount)
        {
            for (int i = 0; i < SliceCount; i++)
            {
                var slice = rhs._imageSlices[i];
                if (slice == null)
                {
                    continue;
                }
                var copy = (ITSliceType)Activator.CreateInstance(slice.GetType(), slice);
                SetSlice(i, copy, false);
            }
            if (rhs.IsContiguous)
            {
                MakeContiguous();
            }
            foreach (var entry in rhs.MetaDataIndices)
            {
                SetMetaDataIndex(entry.Key, entry.Value);
            }
        }

        /// <summary>
        /// Puts a slice at the given position; a slice already there is released.
        /// With claim the stack claims the slice, without it takes over the caller's reference.
        /// </summary>
        public virtual void SetSlice(int sliceNo, ITSliceType slice, bool claim)
        {
            if (sliceNo < 0 || sliceNo >= SliceCount)
            {
                throw new ArgumentOutOfRangeException("sliceNo", sliceNo, "Slice number out of range");
            }
            if (slice != null)
            {
                if (slice.Width != Width || slice.Height != Height)
                {
                    throw new ArgumentException("Slice size does not match the stack size", "slice");
                }
                if (claim)
                {
                    slice.Claim("SetSlice");
                }
            }
            var old = _imageSlices[sliceNo];
            _imageSlices[sliceNo] = slice;
            if (old != null && !ReferenceEquals(old, slice))
            {
                old.Release("SetSlice");
            }
            // a slice from elsewhere does not lie in the contiguous blob; the others keep their views into it
            if (_blobData != null && slice != null && slice.Allocated && !ReferenceEquals(slice.DataView.Array, _blobData))
            {
                _blobData = null;
            }
        }

        /// <summary>
        /// Collects the "RowMask" meta data of every slice (null where a slice has none).
        /// </summary>
        public virtual int[][,] ConsolidateRowMask(Func<string, int, int[,], int[,]> getMetaData)
        {
            var result = new int[SliceCount][,];
            for (int i = 0; i < SliceCount; i++)
            {
                var slice = _imageSlices[i];
                if (slice == null)
                {
                    continue;
                }
                int index = slice.GetMetaDataIndex("RowMask");
                result[i] = index < 0 ? null : getMetaData("RowMask", index, null);
            }
            return result;
        }

        protected override void Clean()
        {
            for (int i = 0; i < _imageSlices.Length; i++)
            {
                var slice = _imageSlices[i];
                _imageSlices[i] = default(ITSliceType);
                slice?.Release("Clean");
            }
            _blobData = null;
        }

        private static BasicImageStack<T, TSliceType, ITSliceType> CheckNotNull(BasicImageStack<T, TSliceType, ITSliceType> rhs)
        {
            if (rhs == null)
            {
                throw new ArgumentNullException("rhs");
            }
            return rhs;
        }
    }
}
