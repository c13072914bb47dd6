/*
 * Adds byte layout (depth and row pitch in bytes) and two fixed-length int arrays, a two-element
 * pixel coordinate origin and a four-element region of interest, to BasicImage. The array setters
 * accept only a non-null array of exactly the required length and store that reference; the
 * getters return the stored array, so a caller can change its elements in place. The IAjatImage
 * copy constructor copies these four values after the base image copy, while the other
 * constructors leave depth and pitch at zero and the arrays zero-filled.
 */
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Base.DataTypes
{
    using System;
    using Evvovik.DataProcessing.Tools.CommonUtils;

    /// <summary>
    /// Generic image supporting special handling for AJAT or AJAT like sensors
    /// </summary>
    /// <typeparam name="T">Datatype of the image: ushort or float</typeparam>
    public class BasicAjatImage<T> : BasicImage<T>, IAjatImage<T>
    {
        #region variables

        private int _depthinbytes;
        private int _pitchinbytes;
        /// <summary>
        /// Both start as zero-filled arrays of the required length, so their getters never return
        /// null even before a setter runs.
        /// </summary>
        private int[] _pixelcoordinateorigin = new int[2];
        private int[] _regionofinterest = new int[4];

        #endregion variables

        #region constructors

        /// <summary>
        /// Deep copy constructor
        /// </summary>
        /// <param name="rhs">the source of the deep copy </param>
        public BasicAjatImage(IAjatImage<T> rhs)
            : base(rhs)
        {
            ImagePitchInBytes = rhs.ImagePitchInBytes;
            DepthInBytes = rhs.DepthInBytes;
            // The arrays are assigned by reference, so this image and rhs share them whenever rhs
            // returns its own stored arrays.
            PixelCoordinateOrigin = rhs.PixelCoordinateOrigin;
            RegionOfInterest = rhs.RegionOfInterest;
        }

        /// <summary>
        /// conversion operator-like constructor
        /// </summary>
        public BasicAjatImage(IOPGImage<T> rhs)
            : base(rhs)
        { }

        /// <summary>
        /// Empty standard constructor - needed for generic constraint "new()" in base classes
        /// </summary>
        public BasicAjatImage()
            : base(0, 0)
        {}

        public BasicAjatImage(int width, int height)
            : base(width, height)
        { }

        public BasicAjatImage(int width, int height, T[] imageData)
            : base(width, height, imageData)
        { }

        #endregion constructors

        #region properties

        /// <summary>
        /// <see cref="IAjatImage{T}.DepthInBytes"/>
        /// </summary>
        public int DepthInBytes
        {
            get
            {
                return _depthinbytes;
            }
            set
            {
                // The value is checked against >= 0 through PropertyCheck, the same condition
                // ImagePitchInBytes uses.
                _depthinbytes = MiscStaticTools.PropertyCheck(value, value >= 0,
                    "Invalid Depth Value: < 0");
            }
        }

        /// <summary>
        /// <see cref="IAjatImage{T}.ImagePitchInBytes"/>
        /// </summary>
        public int ImagePitchInBytes
        {
            get
            {
                return _pitchinbytes;
            }
            set
            {
                _pitchinbytes = MiscStaticTools.PropertyCheck(value, value >= 0,
                    "Invalid Pitch Value: < 0");
            }
        }

        /// <summary>
        /// <see cref="IAjatImage{T}.PixelCoordinateOrigin"/>
        /// </summary>
        public int[] PixelCoordinateOrigin
        {
            get
            {
                return _pixelcoordinateorigin;
            }
            set
            {
                // Example: new int[] { 5, 7 } is stored as given, while null or new int[3] throws
                // ArgumentOutOfRangeException and keeps the previous array.
                if (value != null && value.Length == 2)
                {
                    _pixelcoordinateorigin = value;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("value", "Array length should be 2!");
                }
            }
        }

        /// <summary>
        /// <see cref="IAjatImage{T}.RegionOfInterest"/>
        /// </summary>
        public int[] RegionOfInterest
        {
            get
            {
                return _regionofinterest;
            }
            set
            {
                // Same rule with length 4; a rejected value leaves the previous region in place.
                if (value != null && value.Length == 4)
                {
                    _regionofinterest = value;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("value", "Array length should be 4!");
                }
            }
        }
        #endregion properties
    }
}
