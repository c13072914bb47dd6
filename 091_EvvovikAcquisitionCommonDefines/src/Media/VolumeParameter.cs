using System.Runtime.Serialization;
using System.Xml.Serialization;
using System;

namespace Evvovik.Acquisition.Common.Defines.Media
{
    /// <summary>
    /// Class with parameters which describes 3d-volume data. 
    /// </summary>
    [Serializable()]
    [XmlRoot(ElementName = "VolumeParameter")]
    public class VolumeParameter : IVolumeParameter
    {
        /// <summary>
        /// xml version number 
        /// </summary>
        [XmlAttribute]
        public const int VOLUMEPARAMETER_VERSION = 1;

        /// <summary>
        /// Backing field for volume size x 
        /// </summary>
        private int _volSizeX = -1;
        /// <summary>
        /// Backing field for volume size y 
        /// </summary>
        private int _volSizeY = -1;
        /// <summary>
        /// Backing field for volume size z 
        /// </summary>
        private int _volSizeZ = -1;

        /// <summary>
        /// Backing field for voxel size x 
        /// </summary>
        private float _voxelSizeX = 250;
        /// <summary>
        /// Backing field for voxel size y 
        /// </summary>
        private float _voxelSizeY = 250;
        /// <summary>
        /// Backing field for voxel size z 
        /// </summary>
        private float _voxelSizeZ = 250;

        /// <summary>
        /// Backing field for origin coordinates
        /// </summary>
        private double[] _origin = { 0, 0, 0, 1 };

        /// <summary>
        /// Backing field for complete flag
        /// </summary>
        private int _complete = -1;

        /// <summary>
        /// Standard constructor
        /// </summary>
        public VolumeParameter()
        {
            // Writes the fields directly because the setters reject -1. Here -1 is stored as the
            // initial volume size.
            _volSizeX = -1;
            _volSizeY = -1;
            _volSizeZ = -1;

            _voxelSizeX = 250.0f;
            _voxelSizeY = 250.0f;
            _voxelSizeZ = 250.0f;

            _origin[0] = 0;
            _origin[1] = 0;
            _origin[2] = 0;
            _origin[3] = 1;

            _complete = -1;

            // Gives the deserialization hook the same starting state as plain construction.
            SetDefaultValuesForOptionalFields(default(StreamingContext));
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="rhs"></param>
	    public VolumeParameter(IVolumeParameter rhs)
	    {
	        this._volSizeX = rhs.VolSizeX;
            this._volSizeY = rhs.VolSizeY;
            this._volSizeZ = rhs.VolSizeZ;

            this._voxelSizeX = rhs.VoxelSizeX;
            this._voxelSizeY = rhs.VoxelSizeY;
            this._voxelSizeZ = rhs.VoxelSizeZ;

            // Copies into the existing 4-element array. A source origin longer than 4 throws.
            rhs.Origin.CopyTo(_origin, 0);

            _complete = rhs.Complete;
	    }

        /// <summary>
        /// Gets or sets the volume size x.
        /// </summary>
        /// <value>The volume size x.</value>
        public int VolSizeX
        {
            get { return _volSizeX; }
            set
            {
                // Zero is accepted. Only the -1 initial value, set by the constructors, lies below
                // this range.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(VolSizeX), value, "Only values >= 0 allowed for volume size");
                }
                this._volSizeX = value;
            }
        }

        /// <summary>
        /// Gets or sets the volume size y.
        /// </summary>
        /// <value>The volume size y.</value>
        public int VolSizeY
        {
            get { return _volSizeY; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(VolSizeY), value, "Only values >= 0 allowed for volume size");
                }

                _volSizeY = value;
            }
        }

        /// <summary>
        /// Gets or sets the volume size z.
        /// </summary>
        /// <value>The volume size z.</value>
        public int VolSizeZ
        {
            get { return _volSizeZ; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(VolSizeZ), value, "Only values >= 0 allowed for volume size");
                }
                _volSizeZ = value;
            }
        }

        /// <summary>
        /// Gets or sets the voxel size x.
        /// </summary>
        /// <value>The voxel size x.</value>
        public float VoxelSizeX
        {
            get { return _voxelSizeX; }
            set 
            {
                // Written negated so that NaN also fails and is rejected.
                if (!(value >= 0.0))
                {
                    throw new ArgumentOutOfRangeException(nameof(VoxelSizeX), value, "Only values >= 0.0 allowed for voxel size");
                }

                _voxelSizeX = value; 
            }
        }

        /// <summary>
        /// Gets or sets the voxel size y.
        /// </summary>
        /// <value>The voxel size y.</value>
        public float VoxelSizeY
        {
            get { return _voxelSizeY; }
            set 
            {
                if (!(value >= 0.0))
                {
                    throw new ArgumentOutOfRangeException(nameof(VoxelSizeY), value, "Only values >= 0.0 allowed for voxel size");
                }

                _voxelSizeY = value; 
            }
        }

        /// <summary>
        /// Gets or sets the voxel size z.
        /// </summary>
        /// <value>The voxel size z.</value>
        public float VoxelSizeZ
        {
            get { return _voxelSizeZ; }
            set 
            {
                if (!(value >= 0.0))
                {
                    throw new ArgumentOutOfRangeException(nameof(VoxelSizeZ), value, "Only values >= 0.0 allowed for voxel size");
                }

                _voxelSizeZ = value;
            }
        }

        /// <summary>
        /// Gets or sets the origin.
        /// </summary>
        /// <value>The origin should be an array with length 3 (X,Y,Z) or 4 (X/(W),Y/(W),Z/(W),1).</value>
        public double[] Origin
        {
            // Returns the live array, so callers can change it without the setter's normalization.
            get { return _origin; }
            set
            {
                // A 3-element value is taken as Cartesian, and w is set to 1.
                if (value.Length == 3)
                {
                    this._origin[0] = value[0];
                    this._origin[1] = value[1];
                    this._origin[2] = value[2];
                    this._origin[3] = 1;
                }
                // Homogeneous input is scaled by 1/w. For example, {2, 4, 6, 2} becomes {1, 2, 3,
                // 1}. A w of 0 yields infinities, not an exception.
                if (value.Length == 4)
                {
                    //normalize to  1/w
                    double factor = (1.0 / value[3]);

                    this._origin[0] = value[0] * factor;
                    this._origin[1] = value[1] * factor;
                    this._origin[2] = value[2] * factor;
                    this._origin[3] = value[3] * factor;
                }
                else if (value.Length < 3 || value.Length > 4)
                {
                    throw new ArgumentOutOfRangeException(string.Format("An array of length 3 or 4 is required. Given Array has length {0}", value.Length));
                }
            }
        }

        /// <summary>
        /// Gets or sets complete flag
        /// </summary>
        public int Complete
        {
            get {return _complete;}
            set {_complete = value;}
        }

        public int WindowCenter { get; set; }

        public int WindowWidth { get; set; }

        [XmlIgnore]
        public System.Collections.Concurrent.ConcurrentDictionary<int, int> LUT { get; set; }

        #region Serialization Helpers

        /// <summary>
        /// Runs before each binary deserialization and currently sets nothing.
        /// </summary>
        [OnDeserializing]
        private void SetDefaultValuesForOptionalFields(StreamingContext context)
        {
        }

        #endregion
    }
}
