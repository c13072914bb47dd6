/*
 * Extends the base image with its place in a volume: a slice index, a named or custom orientation,
 * width and height direction vectors in four-component homogeneous form, and optional volume
 * parameters. Constructors taking an orientation pass it to SetOrientationProperties, which
 * installs fixed unit vectors for that orientation. Writing either vector directly switches the
 * slice to Custom. TotalSlices uses the orientation to pick the matching volume dimension from the
 * parameters. The copy constructor duplicates the vectors element by element and the parameters
 * into a new VolumeParameter.
 */
using System;
using System.Linq;
using Evvovik.Acquisition.Common.Defines.Media;

using Evvovik.DataProcessing.Base.Interfaces;
namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// Basic volume slice implementation.
    /// </summary>
    /// <typeparam name="T">Type of image data</typeparam>
    public class BasicVolumeSlice<T> : BasicImage<T>, IVolumeSlice<T>
    {
        /// <summary>
        /// Direction of the image's vertical axis inside the volume, stored as four components
        /// whose last entry is 1 after any setter or named orientation has filled it.
        /// </summary>
        private double[] _heightVector;
        private VolumeSliceOrientation _orientation;
        /// <summary>
        /// Stays null unless assigned through VolumeParameter or copied from a slice that has
        /// parameters; TotalSlices then reports 1.
        /// </summary>
        private VolumeParameter _param;
        private int _sliceNr;
        private double[] _widthVector;

    	/// <summary>
        /// Simple constructor.
        /// </summary>
        /// <param name="width">Image width</param>
        /// <param name="height">Image height</param>
        /// <param name="data">Image data</param>
        /// <param name="sliceNr">Number of image slices</param>
        /// <param name="volSliceOrientation">Orientation of slice inside Volume</param>
        public BasicVolumeSlice(int width, int height, T[] data, int sliceNr = 0,
                                VolumeSliceOrientation volSliceOrientation = VolumeSliceOrientation.Axial)
            : base(width, height, data)
        {
            _sliceNr = sliceNr;
            SetOrientationProperties(volSliceOrientation);
        }

        /// <summary>
        /// Same setup as the array overload, but the pixel data is handed to the base image as a
        /// raw pointer.
        /// </summary>
        public BasicVolumeSlice(Int32 width, Int32 height, IntPtr data, int sliceNr = 0, VolumeSliceOrientation volSliceOrientation = VolumeSliceOrientation.Axial)
            : base(width, height, data)
        {
            _sliceNr = sliceNr;
            SetOrientationProperties(volSliceOrientation);
        }

		/// <summary>
		/// Simple construct for unallocated slice
		/// </summary>
		/// <param name="width">Image width</param>
		/// <param name="height">Image height</param>
		/// <param name="sliceNr">Volume index of slice</param>
		/// <param name="volSliceOrientation">Orientation of slice inside Volume</param>
		public BasicVolumeSlice(int width, int height, int sliceNr, 
								VolumeSliceOrientation volSliceOrientation = VolumeSliceOrientation.Axial)
			: base(width, height)
		{
			_sliceNr = sliceNr;
			SetOrientationProperties(volSliceOrientation);
		}

		/// <summary>
        /// Simple constructor.
        /// </summary>
        /// <param name="width">Image width</param>
        /// <param name="height">Image height</param>
        public BasicVolumeSlice(int width, int height)
            : base(width, height)
        {
            // Custom is assigned directly because SetOrientationProperties rejects it; both
            // vectors start as all zeros until the setters fill them.
            _widthVector = new Double[4];
            _heightVector = new Double[4];
            _orientation = VolumeSliceOrientation.Custom;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="rhs">Slice to copy</param>
        public BasicVolumeSlice(IVolumeSlice<T> rhs) : base(rhs)
        {
        	// Parameters are copied only when present, so copying a slice without parameters
        	// leaves _param null.
        	var volparam = rhs.VolumeParameter;
        	if (volparam != null)
        	{
        		_param = new VolumeParameter(volparam);
        	}
			_sliceNr = rhs.SliceNr;
            _heightVector = new Double[4];
            _widthVector = new Double[4];
            // Reads four entries from each source vector, so the source's vectors must hold at
            // least four elements.
            for (int i = 0; i < 4; i++)
            {
                _heightVector[i] = rhs.HeightVector[i];
                _widthVector[i] = rhs.WidthVector[i];
            }
            _orientation = rhs.Orientation;
        }

        /// <summary>
        /// Height normalvector of image.
        /// </summary>
        public Double[] HeightVector
        {
            get { return _heightVector; }
            set
            {
                // A null value is counted as length 0, so it fails the length check with the same
                // exception as a wrong-sized array.
                int length = value == null ? 0 : value.Length;
                if (length != 3 && length != 4)
                {
                    throw new ArgumentOutOfRangeException("value",
                                                          String.Format(
                                                              "An array of length 3 or 4 is required. Given length is {0}.",
                                                              length));
                }
                if (_heightVector == null)
                {
                    _heightVector = new Double[4];
                }
                // SequenceEqual also compares lengths, so a three-element value never matches the
                // stored four-element vector; an identical four-element value returns here without
                // switching the orientation to Custom.
                if (_heightVector.SequenceEqual(value))
                {
                    return;
                }
                // A three-element value is taken as a point with an implied fourth component of 1.
                if (length == 3)
                {
                    _heightVector[0] = value[0];
                    _heightVector[1] = value[1];
                    _heightVector[2] = value[2];
                    _heightVector[3] = 1;
                }
                if (length == 4)
                {
                    // Homogeneous normalisation divides by the fourth component: {2, 4, 6, 2} is
                    // stored as {1, 2, 3, 1}. A zero fourth component yields infinite or NaN
                    // entries.
                    double scale = 1.0 / value[3];
                    _heightVector[0] = value[0]*scale;
                    _heightVector[1] = value[1]*scale;
                    _heightVector[2] = value[2]*scale;
                    _heightVector[3] = value[3]*scale;
                }
                // Any change that is actually applied makes the slice Custom, so TotalSlices falls
                // back to 1 afterwards.
                _orientation = VolumeSliceOrientation.Custom;
            }
        }

        /// <summary>
        /// Orientation of slice inside Volume
        /// </summary>
        public VolumeSliceOrientation Orientation
        {
            get { return _orientation; }
            // Rebuilds both vectors for the named orientation; assigning Custom throws.
            set { SetOrientationProperties(value); }
        }

        /// <summary>
        /// Volume index of slice.
        /// </summary>
        public int SliceNr
        {
            get
            {
                return _sliceNr;
            }
        }

        /// <summary>
        /// Total number of slices inside volume in given orientation
        /// </summary>
        public int TotalSlices
        {
            get
            {
                // Without volume parameters the slice counts as a volume of one slice.
                if(_param == null)
                {
                    return 1;
                }
                // Slices stacked along z are Axial, along y Sagittal, along x Coronal; e.g. a
                // Sagittal slice in a 256×128×64 volume reports 128.
                switch (Orientation)
                {
                    case VolumeSliceOrientation.Axial:
                        return _param.VolSizeZ;
                    case VolumeSliceOrientation.Sagittal:
                        return _param.VolSizeY;
                    case VolumeSliceOrientation.Coronal:
                        return _param.VolSizeX;
                    default:
                        return 1;
                }
            }
        }

		/// <summary>
        /// Volume params for consistency check
        /// </summary>
        public VolumeParameter VolumeParameter
        {
            get { return _param; }
            set { _param = value; }
        }

        /// <summary>
        /// Width normalvector of image.
        /// </summary>
        public Double[] WidthVector
        {
            get { return _widthVector; }
            set
            {
                int length = value == null ? 0 : value.Length;
                if (length != 3 && length != 4)
                {
                    throw new ArgumentOutOfRangeException("value",
                                                          String.Format(
                                                              "An array of length 3 or 4 is required. Given length is {0}.",
                                                              length));
                }
                if (_widthVector == null)
                {
                    _widthVector = new Double[4];
                }
                // As for HeightVector, only a four-element value identical to the stored vector
                // skips the update.
                if (_widthVector.SequenceEqual(value))
                {
                    return;
                }
                // A three-element value gets a fourth component of 1; a four-element value is
                // divided by its fourth component below.
                if (value.Length == 3)
                {
                    _widthVector[0] = value[0];
                    _widthVector[1] = value[1];
                    _widthVector[2] = value[2];
                    _widthVector[3] = 1;
                }
                if (value.Length == 4)
                {
                    double scale = 1.0 / value[3];
                    _widthVector[0] = value[0]*scale;
                    _widthVector[1] = value[1]*scale;
                    _widthVector[2] = value[2]*scale;
                    _widthVector[3] = value[3]*scale;
                }
                _orientation = VolumeSliceOrientation.Custom;
            }
        }

        /// <summary>
        /// Replaces the vector arrays with new ones instead of writing into the old ones, so arrays
        /// obtained earlier from the getters keep their previous values.
        /// </summary>
        private void SetOrientationProperties(VolumeSliceOrientation volSliceOrientation)
        {
            switch (volSliceOrientation)
            {
                case VolumeSliceOrientation.Axial:
                    // Axial: width runs along x, height along y.
                    _widthVector = new[] {1.0, 0.0, 0.0, 1.0};
                    _heightVector = new[] {0.0, 1.0, 0.0, 1.0};
                    break;
                case VolumeSliceOrientation.Sagittal:
                    // Sagittal: width runs along x, height along z.
                    _widthVector = new[] {1.0, 0.0, 0.0, 1.0};
                    _heightVector = new[] {0.0, 0.0, 1.0, 1.0};
                    break;
                case VolumeSliceOrientation.Coronal:
                    // Coronal: width runs along y, height along z.
                    _widthVector = new[] {0.0, 1.0, 0.0, 1.0};
                    _heightVector = new[] {0.0, 0.0, 1.0, 1.0};
                    break;
                case VolumeSliceOrientation.Custom:
                    // Custom has no fixed vectors; it is reached only through the vector setters
                    // or the two-argument constructor.
                    throw new InvalidOperationException("Custom Orientation could not be set directly. Adapt HeightVector/WidthVector instead");
                // Any other enum value leaves the vectors untouched, yet it is still recorded as
                // the orientation below.
                default:
                    break;
            }
            this._orientation = volSliceOrientation;
        }
    }
}
