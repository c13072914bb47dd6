using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.Defines.Media;

using Evvovik.DataProcessing.Base.Interfaces;
namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// Reference implementation of a IVolume interface supporting stored raw data as byte array
    /// </summary>
    /// <typeparam name="T">value data element type of volume data</typeparam>
    public class BlobVolume<T> : IVolume<T>, IDPDataObject
    {
        /// <summary>
        /// Number of T elements stored per voxel; the allocation and pointer conversion paths
        /// multiply by it, while indexing in At, SetValue and GetSlice does not.
        /// </summary>
        private int _dataElementsPerValue;
        /// <summary>
        /// MetaData Indexing property
        /// </summary>
        private Dictionary<string, int> _metaData;
        /// <summary>
        /// intrinsic reference count variable, used to realize reference counting smart memory management
        /// </summary>
        private int _referenceCounter;
        /// <summary>
        /// slice orientation in the volume
        /// </summary>
        private VolumeSliceOrientation _sliceOrientation;
        /// <summary>
        /// VolumeParameter object, which holds all parameter informations for this volume.
        /// </summary>
        private VolumeParameter _volParameter;
        /// <summary>
        /// array which holds the actual raw data elements of the volume
        /// </summary>
        private T[] _volumeData;
        /// <summary>
        /// Pointer to volume data container: support for lazy evaluating load mechanism via release resolver hook
        /// </summary>
        private IntPtr _volumeDataPtr;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="xSize">horizontal dimension (size) of the volume in voxel</param>
        /// <param name="ySize">vertical dimension (size) of the volume in voxel</param>
        /// <param name="zSize">depth dimension (size) of the volume in voxel</param>
        /// <param name="sliceOrientation">orientation of the slices</param>
        /// <param name="reserveMemory">if true, reserve memory for the volume already within the constructor - this is useful,
        /// if large memory chunks are needed - however, the data might not be used yet. In this case, the data has to be
        /// cleaned manually</param>
        public BlobVolume(int xSize, int ySize, int zSize, VolumeSliceOrientation sliceOrientation = VolumeSliceOrientation.Axial, bool reserveMemory = false)
            : this(
                new VolumeParameter
                {
                    VolSizeX = xSize,
                    VolSizeY = ySize,
                    VolSizeZ = zSize,
                    VoxelSizeX = 0.25f,
                    VoxelSizeY = 0.25f,
                    VoxelSizeZ = 0.25f,
                    Origin = new double[] {0, 0, 0, 1}
                },
                sliceOrientation, reserveMemory)
        {
        }

        /// <summary>
        /// Copies the given parameters, so later changes to the caller's object do not affect this
        /// volume. When reserving memory, the allocation ignores DataElementsPerValue, which is
        /// always 1 at this point.
        /// </summary>
        public BlobVolume(IVolumeParameter volParameter, VolumeSliceOrientation sliceOrientation = VolumeSliceOrientation.Axial,
            bool reserveMemory = false) : this()
        {
            _volParameter = new VolumeParameter(volParameter);
            _metaData = new Dictionary<string, int>();
            _sliceOrientation = sliceOrientation;
            _dataElementsPerValue = 1;
            // if set by caller allocate memory
            if (reserveMemory)
            {
                // Example: a 512 x 512 x 400 volume reserves 104,857,600 elements. The product is
                // computed in int and can overflow for very large sizes.
                _volumeData = new T[volParameter.VolSizeX*volParameter.VolSizeY*volParameter.VolSizeZ];
            }
        }

        /// <summary>
        /// Wraps the caller's array directly without copying it, so writes through either reference
        /// are visible to both.
        /// </summary>
        public BlobVolume(IVolumeParameter volParameter, T[] volumeData,
            VolumeSliceOrientation sliceOrientation = VolumeSliceOrientation.Axial) : this(volParameter, sliceOrientation, false)
        {
            _volumeData = volumeData;
        }

        /// <summary>
        /// copy constructor
        /// </summary>
        /// <param name="rhs">source blob volume object</param>
        public BlobVolume(IVolume<T> rhs) : this()
        {
            // Only a BlobVolume source is accepted; any other IVolume implementation throws before
            // any state is set.
            if (!(rhs is BlobVolume<T>))
            {
                throw new NotImplementedException("BlobVolume copy constructor works only with BlobVolume objects at the moment");
            }

            _volParameter = new VolumeParameter(rhs.VolParameter);
            // The orientation is taken directly from the source volume, including Custom.
            if (rhs is BlobVolume<T>)
            {
                _sliceOrientation = (rhs as BlobVolume<T>)._sliceOrientation;
            }
            else
            {
                _sliceOrientation = VolumeSliceOrientation.Custom;
            }
            if (rhs is BlobVolume<T>)
            {
                var sourceVolume = rhs as BlobVolume<T>;
                // Deep-copies the managed array only when the source already holds one. The
                // pointer is shared, not duplicated, so both volumes convert the same pinned
                // buffer later.
                if (sourceVolume.VolumeData() != null)
                {
                    _volumeData = new T[sourceVolume.VolumeDataBlock.Length];
                    // This writes into the new _volumeData through the property getter, which
                    // returns the array allocated just above.
                    Array.Copy(sourceVolume.VolumeDataBlock, VolumeDataBlock, sourceVolume.VolumeDataBlock.Length);
                }
                if (sourceVolume.VolumeDataPtr != IntPtr.Zero)
                {
                    VolumeDataPtr = sourceVolume.VolumeDataPtr;
                }
            }
            // Builds an independent dictionary so metadata changes on the copy do not reach the
            // source.
            _metaData = rhs.MetaDataIndices.ToDictionary(r => r.Key, r => r.Value);
            if (rhs is BlobVolume<T>)
            {
                _dataElementsPerValue = (rhs as BlobVolume<T>).DataElementsPerValue;
            }
        }

        /// <summary>
        /// private constructor including the automatic claiming within creation. Mainly used internally.
        /// </summary>
        /// <remarks>
        /// use this constructor if possible.
        /// </remarks>
        private BlobVolume()
        {
            Claim();
        }

        #region Implementation of IDPDataObject

        public int DataElementsPerValue
        {
            get { return _dataElementsPerValue; }
            set { _dataElementsPerValue = value; }
        }

        public IReadOnlyDictionary<string, int> MetaDataIndices
        {
            // Wraps the live dictionary instead of copying it, so later SetMetaDataIndex calls
            // show through an already returned view.
            get { return new ReadOnlyDictionary<string, int>(_metaData); }
        }

        #endregion

        public double[] Origin
        {
            get { return VolParameter.Origin; }
            set { VolParameter.Origin = value; }
        }

        #region Implementation of IVolume

        public int ReferenceCounter
        {
            get { return _referenceCounter; }
        }

        /// <summary>
        /// Returns the number of slices along the stacking axis of the stored orientation. Custom
        /// orientation throws, so GetSlices also throws for Custom volumes.
        /// </summary>
        public int SliceCount
        {
            get
            {
                switch (_sliceOrientation)
                {
                    case VolumeSliceOrientation.Axial:
                        return VolSizeZ;
                    case VolumeSliceOrientation.Coronal:
                        return VolSizeY;
                    case VolumeSliceOrientation.Sagittal:
                        return VolSizeX;
                    case VolumeSliceOrientation.Custom:
                    default:
                        throw new InvalidOperationException("Custom Volume Orientation not implemented");
                }
            }
        }

        public VolumeParameter VolParameter
        {
            get { return _volParameter; }
        }

        public int VolSizeX
        {
            get { return VolParameter.VolSizeX; }
            private set { VolParameter.VolSizeX = value; }
        }

        public int VolSizeY
        {
            get { return VolParameter.VolSizeY; }
            private set { VolParameter.VolSizeY = value; }
        }

        public int VolSizeZ
        {
            get { return VolParameter.VolSizeZ; }
            private set { VolParameter.VolSizeZ = value; }
        }

        /// <summary>
        /// On first access with only a pointer set, the getter converts the pinned bytes into a
        /// managed array. Later reads return that cached array.
        /// </summary>
        public T[] VolumeDataBlock
        {
            get
            {
                // lazy getting of data
                if (_volumeData == null && _volumeDataPtr != IntPtr.Zero)
                {
                    GetDataFromPtr();
                }
                return _volumeData;
            }
            set { _volumeData = value; }
        }

        /// <summary>
        /// Expected to hold a GCHandle converted with ToIntPtr whose target is a byte[];
        /// GetDataFromPtr relies on this.
        /// </summary>
        public IntPtr VolumeDataPtr
        {
            get { return _volumeDataPtr; }
            set { _volumeDataPtr = value; }
        }

        public float VoxelSizeX
        {
            get { return VolParameter.VoxelSizeX; }
            set { VolParameter.VoxelSizeX = value; }
        }

        public float VoxelSizeY
        {
            get { return VolParameter.VoxelSizeY; }
            set { VolParameter.VoxelSizeY = value; }
        }

        public float VoxelSizeZ
        {
            get { return VolParameter.VoxelSizeZ; }
            set { VolParameter.VoxelSizeZ = value; }
        }

        public void Allocate()
        {
            if (_volumeData == null)
            {
                // Unlike the reserving constructor, this size includes DataElementsPerValue.
                // Example: 100 x 100 x 10 with 3 elements per value gives 300,000 elements.
                _volumeData = new T[VolSizeX*VolSizeY*VolSizeZ*DataElementsPerValue];
            }
            else
            {
                throw new InvalidOperationException(
                    "The memory is already allocated for this object. You have to clean it first.");
            }
        }

        /// <summary>
        /// Method to get return element at defined position
        /// </summary>
        /// <param name="x">Position of x coords (int)</param>
        /// <param name="y">Position of y coords (int)</param>
        /// <param name="z">Position of z coords (int)</param>
        /// <returns>Datum defined of type T at position</returns>
        /// <exception cref="ArgumentException"></exception>
        public T At(int x, int y, int z)
        {
            // lazy getting of data from Ptr if available and not already set
            if (_volumeData == null && _volumeDataPtr != IntPtr.Zero)
            {
                GetDataFromPtr();
            }
            // Only upper bounds are checked; negative coordinates either fall through to the array
            // index or give a wrong element.
            if (_volumeData != null && x < VolSizeX && y < VolSizeY && z < VolSizeZ)
            {
                // Uses x-fastest, then y, then z layout. Example: in a 4 x 3 x 2 volume, (1, 2, 1)
                // maps to 1 + 8 + 12 = 21.
                return (_volumeData[x + y*VolSizeX + z*VolSizeX*VolSizeY]);
            }
            else
            {
                throw new ArgumentException(
                    "The volume data array is of a smaller size than the requested element index");
            }
        }

        /// <summary>
        /// Increments the count atomically. The loop repeats while the result is still 0 or below,
        /// so claiming a count that Release drove negative brings it back to at least 1.
        /// </summary>
        public int Claim()
        {
            int value;
            do
            {
                value = Interlocked.Increment(ref _referenceCounter);
            } while (value <= 0);
            return value;
        }

        /// <summary>
        /// Drops only the managed array. If the pointer is still set, the next lazy access rebuilds
        /// the array from it.
        /// </summary>
        public void Clean()
        {
            _volumeData = null;
        }

        public int GetMetaDataIndex(string key)
        {
            // Shares its key lookup logic with BasicImage; the bool type argument only selects the
            // static helper.
            return BasicImage<bool>.GetMetaDataIndex(_metaData, key);
        }

        public IVolumeSlice<T> GetSlice(int sliceNo)
        {
            BasicVolumeSlice<T> slice;
            switch (_sliceOrientation)
            {

                case VolumeSliceOrientation.Axial:
                    slice = new BasicVolumeSlice<T>(VolSizeX, VolSizeY, sliceNo, VolumeSliceOrientation.Axial);
                    // lazy getting of data from Ptr if available and not already set
                    if (_volumeData == null && _volumeDataPtr != IntPtr.Zero)
                    {
                        GetDataFromPtr();
                    }
                    // For a negative sliceNo, Skip treats the count as zero, so the result is
                    // slice 0 data rather than an exception.
                    if (_volumeData != null && sliceNo < VolSizeZ)
                    {
                        slice.Data =
                            _volumeData.Skip(VolSizeX*VolSizeY*sliceNo).Take(VolSizeX*VolSizeY).ToArray();
                    }
                    else
                    {
                        throw new InvalidOperationException("The requested slice number is out of volume range");
                    }
                    break;

                case VolumeSliceOrientation.Coronal:
                    throw new NotImplementedException(
                        "Slice support for coronal orientation is not implemented for a blob volume type");
                case VolumeSliceOrientation.Sagittal:
                    throw new NotImplementedException(
                        "Slice support for coronal orientation is not implemented for a blob volume type");
                case VolumeSliceOrientation.Custom:
                default:
                    throw new NotImplementedException("Custom Volume Orientation not implemented");
            }
            // Shares the parameter object with the slice by reference, so changes through the
            // slice change this volume.
            slice.VolumeParameter = _volParameter;
            slice.Orientation = _sliceOrientation;
            return slice;
        }

        /// <summary>
        /// Resamples any axis-aligned slice element by element through At, regardless of the stored
        /// orientation. Custom orientation is still rejected for the volume itself.
        /// </summary>
        public IVolumeSlice<T> GetSlice(int sliceNo, VolumeSliceOrientation orientation)
        {
            if (orientation == VolumeSliceOrientation.Custom)
            {
                throw new ArgumentException("Custom Volume Orientation not allowed for GetSlice Method");
            }
            if (_sliceOrientation == VolumeSliceOrientation.Custom)
            {
                throw new ArgumentException("Oriented Volume slice not allowed on Custom Oriented Volume");
            }
            if (orientation == VolumeSliceOrientation.Axial && sliceNo >= VolSizeZ
                || (orientation == VolumeSliceOrientation.Sagittal && sliceNo >= VolSizeX
                    || (orientation == VolumeSliceOrientation.Coronal && sliceNo >= VolSizeY)))
            {
                throw new IndexOutOfRangeException("Volumesize is smaller than specified index position");
            }

            IVolumeSlice<T> result;

            switch (orientation)
            {

                case VolumeSliceOrientation.Axial:
                // Any orientation not matched below falls back to axial. Custom was already
                // rejected above.
                default:
                    result = new BasicVolumeSlice<T>(VolSizeX, VolSizeY, sliceNo,
                        VolumeSliceOrientation.Axial)
                    {
                        PixelSizeX = VoxelSizeX,
                        PixelSizeY = VoxelSizeY
                    };
                    break;
                case VolumeSliceOrientation.Coronal:
                    result = new BasicVolumeSlice<T>(VolSizeX, VolSizeZ, sliceNo,
                        VolumeSliceOrientation.Coronal)
                    {
                        PixelSizeX = VoxelSizeX,
                        PixelSizeY = VoxelSizeZ
                    };
                    break;
                case VolumeSliceOrientation.Sagittal:
                    result = new BasicVolumeSlice<T>(VolSizeY, VolSizeZ, sliceNo,
                        VolumeSliceOrientation.Sagittal)
                    {
                        PixelSizeX = VoxelSizeY,
                        PixelSizeY = VoxelSizeZ
                    };
                    break;
            }
            result.Allocate();
            // Each offset writes a distinct element of result.Data, so the parallel iterations do
            // not overlap. At may run GetDataFromPtr concurrently when the array is still unset.
            Parallel.For(0, result.Width*result.Height, offset =>
            {
                // The offset is split row-major: i is the column and j is the row. Example: width
                // 4, offset 9 gives i = 1, j = 2.
                var i = offset%(result.Width);
                var j = offset/(result.Width);
                int vSiX = i, vSiY = j, vSiZ = sliceNo;
                switch (orientation)
                {

                    case VolumeSliceOrientation.Axial:
                        vSiX = i;
                        vSiY = j;
                        vSiZ = sliceNo;
                        break;
                    case VolumeSliceOrientation.Coronal:
                        vSiX = i;
                        vSiY = sliceNo;
                        vSiZ = j;
                        break;
                    case VolumeSliceOrientation.Sagittal:
                        vSiX = sliceNo;
                        vSiY = i;
                        vSiZ = j;
                        break;
                }

                result.Data[offset] = At(vSiX, vSiY, vSiZ);
            });
            return result;
        }

        public IEnumerable<IVolumeSlice<T>> GetSlices()
        {
            var slices = new IVolumeSlice<T>[SliceCount];
            for (var i = 0; i < SliceCount; ++i)
            {
                slices[i] = GetSlice(i);
            }
            return slices;
        }

        /// <summary>
        /// Decrements atomically, but the returned value is clamped at 0. The stored counter itself
        /// can still go below zero.
        /// </summary>
        public int Release()
        {
            var value = Interlocked.Decrement(ref _referenceCounter);
            // the reference resolver will trigger only if reference count hit 0 from positive value
            // therefore a value smaller than 0 will clamp to 0 here
            return Math.Max(value, 0);
        }

        public void SetComplete(int value)
        {
            _volParameter.Complete = value;
        }

        public void SetMetaDataIndex(string key, int index)
        {
            BasicImage<bool>.SetMetaDataIndex(_metaData, key, index);
        }

        /// <summary>
        /// Method to set element in volume slice at defined index position
        /// </summary>
        /// <param name="sliceNo">Number of orientated slice</param>
        /// <param name="slice">orientated volume slice of type T to set at index position</param>
        /// <exception cref="ArgumentException"></exception>
        public void SetSlice(int sliceNo, IVolumeSlice<T> slice)
        {
            // The upper bound allows sliceNo == SliceCount. The axial branch checks against
            // VolSizeZ with the same inclusive bound.
            if (sliceNo < 0 || sliceNo > SliceCount)
            {
                throw new IndexOutOfRangeException("The requested slice number is out of range");
            }
            if (slice.Orientation != _sliceOrientation)
            {
                throw new ArgumentException("Orientation of Volume and Slice are not equal!");
            }
            switch (_sliceOrientation)
            {

                case VolumeSliceOrientation.Axial:
                    // The check throws when either width or height differs.
                    if (_volParameter.VolSizeX != slice.Width || _volParameter.VolSizeY != slice.Height)
                    {
                        throw new ArgumentException("Slice has a different size than the volume");
                    }
                    if (sliceNo > VolSizeZ)
                    {
                        throw new ArgumentException("The slice number is out of volume range");
                    }
                    if (_volumeData != null)
                    {
                        // The destination offset is computed from the slice's own dimensions, not
                        // the volume's.
                        Array.Copy(slice.Data, 0, _volumeData, slice.Width*slice.Height*sliceNo, slice.Data.Length);
                    }
                    else
                    {
                        throw new InvalidOperationException("The volume data array is not allocated");
                    }
                    break;

                case VolumeSliceOrientation.Coronal:
                    if (_volParameter.VolSizeX != slice.Width && _volParameter.VolSizeZ != slice.Height)
                    {
                        throw new ArgumentException("Slice has a different size than the volume");
                    }
                    throw new NotImplementedException(
                        "Slice support for coronal orientation is not implemented for a blob volume type");
                case VolumeSliceOrientation.Sagittal:
                    if (_volParameter.VolSizeY != slice.Width && _volParameter.VolSizeZ != slice.Height)
                    {
                        throw new ArgumentException("Slice has a different size than the volume");
                    }
                    throw new NotImplementedException(
                        "Slice support for sagittal orientation is not implemented for a blob volume type");
                case VolumeSliceOrientation.Custom:
                default:
                    throw new NotImplementedException("Custom Volume Orientation not implemented");
            }
        }

        /// <summary>
        /// Method to set element at defined position
        /// </summary>
        /// <param name="x">Position of x coords (int)</param>
        /// <param name="y">Position of y coords (int)</param>
        /// <param name="z">Position of z coords (int)</param>
        /// <param name="value">Datum defined of type T at position</param>
        /// <exception cref="ArgumentException"></exception>
        public void SetValue(int x, int y, int z, T value)
        {
            // lazy getting of data from Ptr if available and not already set
            if (_volumeData == null && _volumeDataPtr != IntPtr.Zero)
            {
                GetDataFromPtr();
            }
            if (_volumeData != null && x < VolSizeX && y < VolSizeY && z < VolSizeZ)
            {
                _volumeData[x + y*VolSizeX + z*VolSizeX*VolSizeY] = value;
            }
            else
            {
                throw new ArgumentException(
                    "The volume data array is of a smaller size than the requested element index");
            }
        }

        /// <summary>
        /// return existing array of volumedata
        /// </summary>
        /// <returns></returns>
        public T[] VolumeData()
        {
            return _volumeData;
        }

        /// <summary>
        /// fill existing array with volumedata
        /// </summary>
        /// <returns></returns>
        public void VolumeData(T[] existingArray)
        {
            // The length check includes DataElementsPerValue. The copy uses the length of the
            // current array and triggers the lazy pointer load if needed.
            if (existingArray.Length < VolSizeX*VolSizeY*VolSizeZ*DataElementsPerValue)
            {
                throw new InsufficientMemoryException("Not enough memory in ref existing Array");
            }
            Array.Copy(VolumeDataBlock, existingArray, VolumeDataBlock.Length);
        }

        #endregion

        #region helper functions

        /// <summary>
        /// do the wicked unboxing of the data - copy raw data to byte array
        /// </summary>
        private void GetDataFromPtr()
        {
            // An empty volume, meaning any zero dimension, is treated like a missing pointer and
            // throws.
            if (_volumeDataPtr != IntPtr.Zero && (VolSizeX*VolSizeY*VolSizeZ) != 0)
            {
                GCHandle gch;
                try
                {
                    gch = GCHandle.FromIntPtr(_volumeDataPtr);
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException("Something bad has happened while converting an IntPtr to GCHandle", ex);
                }
                var data = new T[VolSizeX * VolSizeY * VolSizeZ * DataElementsPerValue];
                // The byte count is elements × sizeof(T) × DataElementsPerValue. Example: 10 x 10
                // x 10 ushort with 1 element per value copies 2,000 bytes. The byte[] target must
                // be at least that long.
                Buffer.BlockCopy( (byte[]) gch.Target, 0, data, 0, VolSizeX * VolSizeY * VolSizeZ * Marshal.SizeOf(typeof(T)) * DataElementsPerValue );
                Interlocked.CompareExchange(ref _volumeData, data, null);
            }
            else
            {
                throw new InvalidOperationException("The pointer to the raw data is not set");
            }
        }
        #endregion
    }
}
