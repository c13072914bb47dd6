using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Tools.TaskQueue;

using Evvovik.DataProcessing.Base.Interfaces;
namespace Evvovik.DataProcessing.Base.DataTypes
{
	/// <summary>
	/// Typed generic simple implementation of IVolume interface
	/// </summary>
	/// <typeparam name="T">Type of voxel data</typeparam>
	public class BasicVolume<T> : IVolume<T>
	{
		private Dictionary<string, int> _metaData;

		private int _referenceCounter;

		private VolumeSliceOrientation _sliceOrientation;
		private VolumeParameter _volParameter;

		private BasicVolumeSlice<T>[] _volumeSlices;

		/// <summary>
		/// Basic volume constructor
		/// </summary>
		/// <param name="xSize">dimension Xsize</param>
		/// <param name="ySize">dimension Ysize</param>
		/// <param name="zSize">dimension Zsize</param>
		/// <param name="sliceOrientation">Volume slice orientation</param>
		public BasicVolume(Int32 xSize, Int32 ySize, Int32 zSize, VolumeSliceOrientation sliceOrientation = VolumeSliceOrientation.Transversal)
			: this(
				new VolumeParameter
				{
					VolSizeX = xSize,
					VolSizeY = ySize,
					VolSizeZ = zSize,
					VoxelSizeX = 0.25f,
					VoxelSizeY = 0.25f,
					VoxelSizeZ = 0.25f,
					Origin = new Double[]{0, 0, 0, 1}
				}, sliceOrientation)
		{
		}
        /// <summary>
        /// Volume constructor for transversal slices on existing slice data
        /// </summary>
        /// <param name="volParams">Volumeparameter</param>
        /// <param name="sliceData">Pointers to the data of each slice</param>
        public BasicVolume(IVolumeParameter volParams, IntPtr[] sliceData) : this(volParams, VolumeSliceOrientation.Transversal) 
        {
            // Replaces the slices built by the chained constructor, so one slice per Z index wraps
            // the caller's pointer; sliceData must hold at least VolSizeZ entries or indexing
            // throws.
            _volumeSlices = new BasicVolumeSlice<T>[volParams.VolSizeZ];   
           
            for (int iter = 0; iter < _volumeSlices.Length; iter++)
            {
                _volumeSlices[iter] = new BasicVolumeSlice<T>(volParams.VolSizeX, volParams.VolSizeY, sliceData[iter], iter, _sliceOrientation);
                // Slices share this volume's parameter object, so later size or voxel changes are
                // seen by every slice.
                _volumeSlices[iter].VolumeParameter = _volParameter;
            }
        }

		/// <summary>
		/// Volume constructor
		/// </summary>
		/// <param name="volParameter">Volumeparameter</param>
		/// <param name="sliceOrientation">Volume slice orientation</param>
		public BasicVolume(IVolumeParameter volParameter, VolumeSliceOrientation sliceOrientation = VolumeSliceOrientation.Transversal)
			: this()
		{
			// Custom orientation has no fixed axis mapping, so At, Set and slice sizing below
			// could not work for it.
			if (sliceOrientation == VolumeSliceOrientation.Custom)
			{
				throw new InvalidOperationException("No Volume with Custom slice Orientation allowed");
			}
			// The parameters are copied, so later changes by the caller do not alter this volume's
			// sizes.
			_volParameter = new VolumeParameter(volParameter);
			_sliceOrientation = sliceOrientation;
			_metaData = new Dictionary<String, Int32>();

			Int32 volSizeParallel = 0;
			Int32 volSizeVertical = 0;

			// Slice count follows the axis normal to the slice plane, and width and height are the
			// other two axes, e.g. a 512x400x300 volume in Sagittal gives 400 slices of 512x300.
			switch (_sliceOrientation)
			{
				case VolumeSliceOrientation.Transversal:
					_volumeSlices = new BasicVolumeSlice<T>[VolSizeZ];
					volSizeParallel = VolSizeX;
					volSizeVertical = VolSizeY;
					break;
				case VolumeSliceOrientation.Sagittal:
					_volumeSlices = new BasicVolumeSlice<T>[VolSizeY];
					volSizeParallel = VolSizeX;
					volSizeVertical = VolSizeZ;
					break;
				case VolumeSliceOrientation.Frontal:
					_volumeSlices = new BasicVolumeSlice<T>[VolSizeX];
					volSizeParallel = VolSizeY;
					volSizeVertical = VolSizeZ;
					break;
			}

			for (var ii = 0; ii < _volumeSlices.Length; ii++)
			{
				// Slices are created unallocated; data is only present after each slice is
				// allocated or filled.
				_volumeSlices[ii] = new BasicVolumeSlice<T>(volSizeParallel, volSizeVertical, ii, _sliceOrientation);
				_volumeSlices[ii].VolumeParameter = _volParameter;
			}
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="rhs">Volume to copy</param>
		public BasicVolume(IVolume<T> rhs)
			: this()
		{
			if (rhs == null)
			{
				throw new ArgumentNullException("rhs");
			}
			_volParameter = new VolumeParameter(rhs.VolParameter);
			Int32 sliceCount = rhs.SliceCount;
			if (sliceCount > 0)
			{
				// The first slice's orientation stands for the whole volume; the slices are
				// assumed to share it.
				_sliceOrientation = rhs.GetSlice(0).Orientation;
			}
			else
			{
				// An empty source gives Custom, which At, Set and GetSlice with an orientation
				// then reject.
				_sliceOrientation = VolumeSliceOrientation.Custom;
			}

			_volumeSlices = new BasicVolumeSlice<T>[sliceCount];
			for (var ix = 0; ix < sliceCount; ++ix)
			{
				// Each slice is deep copied, so the new volume shares no slice objects with the
				// source.
				_volumeSlices[ix] = new BasicVolumeSlice<T>(rhs.GetSlice(ix));
			}
			_metaData = rhs.MetaDataIndices.ToDictionary(r => r.Key, r => r.Value);
		}

		/// <summary>
		/// Volume with specified VolumeSlices
		/// </summary>
		/// <param name="volumeSlices">Slices of the volume</param>
		public BasicVolume(IVolumeSlice<T>[] volumeSlices): this()
		{
			if (volumeSlices == null || volumeSlices.Length == 0)
			{
				throw new ArgumentException("VolumeSlices is empty or null", "volumeSlices");
			}
			// Volume orientation, parameters and metadata are all taken from the first slice only.
			_sliceOrientation = volumeSlices[0].Orientation;

			_volParameter = new VolumeParameter(volumeSlices[0].VolumeParameter);

			_volumeSlices = new BasicVolumeSlice<T>[volumeSlices.Length];
			for (var i = 0; i < volumeSlices.Length; i++)
			{
				_volumeSlices[i] = new BasicVolumeSlice<T>(volumeSlices[i]);
			}
			_metaData = volumeSlices[0].MetaDataIndices.ToDictionary(r => r.Key, r => r.Value);
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		private BasicVolume()
		{
			// Every public constructor chains here, so a new volume starts with a reference count
			// of 1.
			Claim();
		}

		#region IMetaData Members

		/// <summary>
		/// Metadata dictionary for this image.
		/// </summary>
		public IReadOnlyDictionary<String, Int32> MetaDataIndices
		{
			// Wraps the live dictionary, so later SetMetaDataIndex calls show through an already
			// returned view.
			get { return new ReadOnlyDictionary<String, Int32>(_metaData); }
		}

		#endregion

		/// <summary>
		/// Origin of the volume
		/// </summary>
		public Double[] Origin
		{
			get { return VolParameter.Origin; }
			set { VolParameter.Origin = value; }
		}

		/// <summary>
		/// Count reference counter
		/// </summary>
		public Int32 ReferenceCounter
		{
			get { return _referenceCounter; }
		}

		/// <summary>
		/// Total Number of Slices
		/// </summary>
		public Int32 SliceCount
		{
			get { return _volumeSlices.Length; }
		}

		/// <summary>
		/// Volume representing parameters.
		/// </summary>
		public VolumeParameter VolParameter
		{
			get { return _volParameter; }
		}

		/// <summary>
		/// Reference to volume Xsize
		/// </summary>
		public Int32 VolSizeX
		{
			get { return VolParameter.VolSizeX; }
			private set { VolParameter.VolSizeX = value; }
		}

		/// <summary>
		/// Reference to volume Ysize
		/// </summary>
		public Int32 VolSizeY
		{
			get { return VolParameter.VolSizeY; }
			private set { VolParameter.VolSizeY = value; }
		}

		/// <summary>
		/// Reference to volume Zsize
		/// </summary>
		public Int32 VolSizeZ
		{
			get { return VolParameter.VolSizeZ; }
			private set { VolParameter.VolSizeZ = value; }
		}

		/// <summary>
		/// Reference to Voxel size in x dimension
		/// </summary>
		public float VoxelSizeX
		{
			get { return _volParameter.VoxelSizeX; }
			set { VolParameter.VoxelSizeX = value; }
		}

		/// <summary>
		/// Reference to voxel size in y dimension
		/// </summary>
		public float VoxelSizeY
		{
			get { return _volParameter.VoxelSizeY; }
			set { VolParameter.VoxelSizeY = value; }
		}

		/// <summary>
		/// Reference to voxel size in z dimension
		/// </summary>
		public float VoxelSizeZ
		{
			get { return _volParameter.VoxelSizeZ; }
			set { VolParameter.VoxelSizeZ = value; }
		}

		/// <summary>
		/// Access a volume pixel without always knowing the orientation.
		/// </summary>
		/// <param name="x">X position</param>
		/// <param name="y">y position</param>
		/// <param name="z">z position</param>
		/// <returns>voxel value</returns>
		public T At(int x, int y, int z)
		{
			// Coordinates map to slice index and row-major offset by orientation, e.g. Sagittal
			// (x=3, y=7, z=2) with width 512 reads slice 7 at 2*512+3=1027.
			switch (_sliceOrientation)
			{
				case VolumeSliceOrientation.Transversal:
					return _volumeSlices[z].Data[(y*_volumeSlices[z].Width) + x];
				case VolumeSliceOrientation.Sagittal:
					return _volumeSlices[y].Data[(z*_volumeSlices[y].Width) + x];
				case VolumeSliceOrientation.Frontal:
					return _volumeSlices[x].Data[(z*_volumeSlices[x].Width) + y];
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Claim reference counter to prevent garbage collection by other implementation
		/// </summary>
		/// <returns>new reference counter value</returns>
		public int Claim()
		{
			Int32 rc = 0;
			// Loops until the count is positive, so a claim after the count went below zero still
			// leaves at least 1.
			while (rc <= 0)
			{
				rc = Interlocked.Increment(ref _referenceCounter);
			}
			return rc;
		}

		/// <summary>
		/// Clean all contained volume slices.
		/// </summary>
		public virtual void Clean()
		{
			foreach (var volumeSlice in GetSlices())
			{
				volumeSlice.Clean();
			}
		}

		/// <summary>
		/// Check for index for a corresponding key
		/// </summary>
		/// <param name="key">key string</param>
		/// <returns>metadata index</returns>
		public int GetMetaDataIndex(string key)
		{
			return BasicImage<bool>.GetMetaDataIndex(_metaData, key);
		}

		/// <summary>
		/// Return specific slice from volume specified by index
		/// </summary>
		/// <param name="sliceNo">slice index</param>
		/// <returns>volume slice</returns>
		public IVolumeSlice<T> GetSlice(int sliceNo)
		{
			return _volumeSlices[sliceNo];
		}

		/// <summary>
		/// Return volume slice with specific orientation
		/// </summary>
		/// <param name="sliceNo">slice index</param>
		/// <param name="orientation">wanted slice orientation</param>
		/// <returns>volume slice</returns>
		public IVolumeSlice<T> GetSlice(int sliceNo, VolumeSliceOrientation orientation)
		{
			if (orientation == VolumeSliceOrientation.Custom)
			{
				throw new ArgumentException("Custom Volume Orientation not allowed for GetSlice Method");
			}
			// Only the first slice is checked, standing for the whole volume; an empty volume
			// throws here.
			if (_volumeSlices[0].Orientation==VolumeSliceOrientation.Custom)
			{
				throw new ArgumentException("Oriented Volume slice not allowed on Custom Oriented Volume");
			}
			if ((orientation == VolumeSliceOrientation.Transversal && sliceNo >= VolSizeZ) || 
				(orientation == VolumeSliceOrientation.Frontal && sliceNo >= VolSizeX) || 
				(orientation == VolumeSliceOrientation.Sagittal && sliceNo >= VolSizeY))
			{
				throw new IndexOutOfRangeException("Volumesize is smaller than specified index position");
			}


			//if the volume was allreay in wanted orientation simple get the volume slice
			if (_volumeSlices[0].Orientation==orientation)
			{
				return _volumeSlices[sliceNo];
			}

			//else generate new volumeslice with wanted orientation
			IVolumeSlice<T> returnSlice;
			switch (orientation)
			{
				case VolumeSliceOrientation.Transversal:
				default:
					returnSlice = new BasicVolumeSlice<T>(VolSizeX, VolSizeY, sliceNo, VolumeSliceOrientation.Transversal);
					returnSlice.PixelSizeX = VoxelSizeX;
					returnSlice.PixelSizeY = VoxelSizeY;
					break;
				case VolumeSliceOrientation.Sagittal:
					returnSlice = new BasicVolumeSlice<T>(VolSizeX, VolSizeZ, sliceNo, VolumeSliceOrientation.Sagittal);
					returnSlice.PixelSizeX = VoxelSizeX;
					returnSlice.PixelSizeY = VoxelSizeZ;
					break;
				case VolumeSliceOrientation.Frontal:
					returnSlice = new BasicVolumeSlice<T>(VolSizeY, VolSizeZ, sliceNo, VolumeSliceOrientation.Frontal);
					returnSlice.PixelSizeX = VoxelSizeY;
					returnSlice.PixelSizeY = VoxelSizeZ;
					break;
			}
			// Allocation must precede the parallel fill, which writes into Data by offset.
			returnSlice.Allocate();
			returnSlice.VolumeParameter = VolParameter;
			// Each offset writes its own element, so iterations need no locking.
			Parallel.For(
				0,
				(returnSlice.Width*returnSlice.Height),
				(offset) =>
				{
					// Offset splits into column and row, e.g. width 512 and offset 1030 give xx=6,
					// yy=2.
					var xx = offset%returnSlice.Width;
					var yy = offset/returnSlice.Width;
					var x = xx;
					var y = yy;
					var z = sliceNo;

					switch (orientation)
					{
						case VolumeSliceOrientation.Sagittal:
							x = xx;
							z = yy;
							y = sliceNo;
							break;
						case VolumeSliceOrientation.Frontal:
							x = sliceNo;
							z = yy;
							y = xx;
							break;
					}

					returnSlice.Data[offset] = At(x, y, z);

				});
			return returnSlice;
		}

		/// <summary>
		/// Return enumerable of oll VolumeSlices
		/// </summary>
		/// <returns>all volume slices</returns>
		public IEnumerable<IVolumeSlice<T>> GetSlices()
		{
			return _volumeSlices;
		}

		/// <summary>
		/// Relase Refernece Counter.
		/// </summary>
		/// <returns>new reference counter value, not below zero</returns>
		public int Release()
		{
			// The stored counter can go below zero on extra releases; only the returned value is
			// clamped at 0.
			return Math.Max(Interlocked.Decrement(ref _referenceCounter), 0);
		}

		/// <summary>
		/// Set a volume pixel without always knowing the orientation.
		/// </summary>
		/// <param name="x">position x.</param>
		/// <param name="y">position y.</param>
		/// <param name="z">position z.</param>
		/// <param name="value">value to be set.</param>
		public void Set(int x, int y, int z, T value)
		{
			switch (_sliceOrientation)
			{
				case VolumeSliceOrientation.Transversal:
					{
						// Uses GetSlice(int), so coordinates are not checked against the volume
						// sizes beyond array bounds.
						var slice = GetSlice(z);
						slice.Data[(y * slice.Width) + x] = value;
					}
					break;
				case VolumeSliceOrientation.Sagittal:
					{
						var slice = GetSlice(y);
						slice.Data[(z * slice.Width) + x] = value;
					}
					break;
				case VolumeSliceOrientation.Frontal:
					{
						var slice = GetSlice(x);
						slice.Data[(z * slice.Width) + y] = value;
					}
					break;
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Sets the Complete Param in the volume param 
		/// </summary>
		/// <param name="value">complete value</param>
		public void SetComplete(int value)
		{
			_volParameter.Complete = value;
		}

		/// <summary>
		/// Add a new metadata key
		/// </summary>
		/// <param name="key">key string</param>
		/// <param name="index">index incase of key not in dictionray</param>
		public void SetMetaDataIndex(string key, int index)
		{
			BasicImage<bool>.SetMetaDataIndex(_metaData, key, index);
		}

		/// <summary>
		/// Add the slice for a specific index, the slices may differ in their orientation from the volume rotation, but be aware of hight/width dimensions!
		/// </summary>
		/// <param name="sliceNo">Index position for setting given volume slice</param>
		/// <param name="slice">the given slice, be aware, the orientation does not have to match the volumes rotation, but a length control is performed</param>
		public void SetSlice(int sliceNo, IVolumeSlice<T> slice)
		{
			if(slice == null)
			{
				throw new ArgumentNullException("slice");
			}
			//should be always true for volumes generated by image stacks
			if(slice.Orientation == _sliceOrientation)
			{
				//control of lenght
				var lenghtcontrol = false;

				switch (_sliceOrientation)
				{
					case VolumeSliceOrientation.Transversal:
						lenghtcontrol = _volParameter.VolSizeX != slice.Width || _volParameter.VolSizeY != slice.Height;
						break;
					case VolumeSliceOrientation.Sagittal:
						lenghtcontrol = _volParameter.VolSizeX != slice.Width || _volParameter.VolSizeZ != slice.Height;
						break;
					case VolumeSliceOrientation.Frontal:
						lenghtcontrol = _volParameter.VolSizeY != slice.Width || _volParameter.VolSizeZ != slice.Height;
						break;
					case VolumeSliceOrientation.Custom:
					default:
						throw new NotImplementedException("Custom Volume Orientation not implemented");
				}

				if (lenghtcontrol)
				{
					throw new ArgumentException("Slice has a different size than the volume", "slice");
				}

				//create copy only in case of disparity
				var volu = slice as BasicVolumeSlice<T>;
				// A BasicVolumeSlice is stored by reference, not copied, so the caller keeps a
				// shared handle to it; other types are copied.
				var tmpslice = volu ?? new BasicVolumeSlice<T>(slice);
				_volumeSlices[sliceNo] = tmpslice;
				
			}
			else
			{
				throw new ArgumentException("Orientation of Volume and Slice are not equal!");
			}
		}

		/// <summary>
		/// Copies the data of all allocated slices into a new array
		/// </summary>
		/// <returns>array holding the volume data, ordered by slice orientation</returns>
		public T[] VolumeData()
		{
			T[] volumeBlock;
			try
			{
				// Long multiplication keeps the product from overflowing Int32, e.g.
				// 2048*2048*1024 exceeds Int32.MaxValue.
				volumeBlock = new T[(long)VolSizeX * (long)VolSizeY * VolSizeZ];
			}
			catch (OutOfMemoryException)
			{
				throw;
			}
			catch (OverflowException)
			{
				throw;
			}
			VolumeData(volumeBlock);
			return volumeBlock;
		}
		/// <summary>
		/// Copies the data of all allocated slices into an existing array
		/// </summary>
		/// <param name="existingArray">reference to existing array with sufficient dimensions (vol size x * y * z)</param>
		public void VolumeData(T[] existingArray)
		{
			if (existingArray == null ||
				existingArray.Length/this.VolSizeX/this.VolSizeY/this.VolSizeZ < 1)
			{
				throw new InsufficientMemoryException("Not enough memory in ref existing Array");
			}

            var queue = new TaskQueue<bool>();
			foreach (var slices in this.GetSlices())
			{
                // Values are captured per iteration so each queued copy uses its own slice.
                var sliceNumber = slices.SliceNr;
                var sliceWidth = slices.Width;
                var sliceHeight = slices.Height;
                var sliceObject = slices;

                // Unallocated slices are skipped, leaving their range in the array untouched.
                if(sliceObject.Allocated)
                {
				    //process each slice asynchronically
                    queue.Add(() =>
                    {
                        // Each slice lands at SliceNr times its pixel count, so ranges do not
                        // overlap and copies can run concurrently.
                        sliceObject.Data.CopyTo(existingArray, sliceNumber*sliceWidth*sliceHeight);
                        return true;
                    });
                }
			}
			// Blocks until all copies finish so the array is complete on return.
			queue.WaitForFinish();
		}
	}
}
