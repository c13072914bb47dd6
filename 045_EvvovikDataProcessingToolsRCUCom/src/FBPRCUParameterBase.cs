using System;
using System.Reflection;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Tools.CommonUtils;

namespace Evvovik.DataProcessing.Tools.RCUCommon
{
    /// <summary>
    /// Holds the volume geometry and rotation-centre override for reconstruction. The size
    /// properties reject negative values, and zero is allowed.
    /// </summary>
    [Serializable]
    public class FBPRCUParameterBase : BasicExtraDebugOutputParameter
    {
        #region Fields
        /// <summary>
        /// The field is readonly and is only ever filled in place, so callers holding the array
        /// returned by Origin see later assignments.
        /// </summary>
        private readonly double[] _origin;
        private int _volSizeX ;
        private int _volSizeY ;
        private int _volSizeZ ;
        private float _voxelSizeX ;
        private float _voxelSizeY ;
        private float _voxelSizeZ ;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FBPRCUParameterBase"/> class.
        /// </summary>
        public FBPRCUParameterBase()
        {
            VolSizeX = 0;
            VolSizeY = 0;
            VolSizeZ = 0;
            VoxelSizeX = 0.0f;
            VoxelSizeY = 0.0f;
            VoxelSizeZ = 0.0f;
            _origin = new double[] { 0, 0, 0, 1 };
            UseVolParamsFromMetaData = false;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Accepts 3 or 4 component arrays
        /// </summary>
        /// <value>The origin.</value>
        public double[] Origin
        {
            get
            {
                return _origin;
            }
            // A null value throws NullReferenceException when Length is read. Any length other
            // than 3 or 4 throws and leaves _origin unchanged.
            set
            {
                if (value.Length == 3)
                {
                    _origin[0] = value[0];
                    _origin[1] = value[1];
                    _origin[2] = value[2];
                    _origin[3] = 1;
                }

                // if an argument with 4 components is passed, it will be homogenized by its inverted 4th component
                if (value.Length == 4)
                {
                    // Dividing by w homogenises the point, so w becomes 1. Example: (2, 4, 6, 2)
                    // becomes (1, 2, 3, 1). A w of 0 gives infinite or NaN components.
                    var inverseW = 1.0 / value[3];
                    _origin[0] = value[0] * inverseW;
                    _origin[1] = value[1] * inverseW;
                    _origin[2] = value[2] * inverseW;
                    _origin[3] = value[3] * inverseW;
                }

                if (value.Length < 3 || value.Length > 4)
                {
                    throw new ArgumentOutOfRangeException(
                        string.Format("An array of length 3 or 4 is required. Given Array has length {0}", value.Length));
                }

            }
        }

        public int VolSizeX
        {
            get { return _volSizeX; }
            set
            {
                // Negative sizes are rejected through PropertyCheck. Zero is accepted and means
                // "not set" for the volume setup code.
                _volSizeX = MiscStaticTools.PropertyCheck(value, value >= 0, "Only values >= 0 allowed for VolSizeX");
            }
        }

        public int VolSizeY
        {
            get { return _volSizeY; }
            set
            {
                _volSizeY = MiscStaticTools.PropertyCheck(value, value >= 0, "Only values >= 0 allowed for VolSizeY");
            }
        }

        public int VolSizeZ
        {
            get { return _volSizeZ; }
            set
            {
                _volSizeZ = MiscStaticTools.PropertyCheck(value, value >= 0, "Only values >= 0 allowed for VolSizeZ");
            }
        }

        public float VoxelSizeX
        {
            get { return _voxelSizeX; }
            set
            {
                _voxelSizeX = MiscStaticTools.PropertyCheck(
                    value, value >= 0.0f, "Only values >= 0 allowed for VoxelSizeX");
            }
        }

        public float VoxelSizeY
        {
            get { return _voxelSizeY; }
            set
            {
                _voxelSizeY = MiscStaticTools.PropertyCheck(
                    value, value >= 0.0f, "Only values >= 0 allowed for VoxelSizeY");
            }
        }

        public float VoxelSizeZ
        {
            get { return _voxelSizeZ; }
            set
            {
                _voxelSizeZ = MiscStaticTools.PropertyCheck(
                    value, value >= 0.0f, "Only values >= 0 allowed for VoxelSizeZ");
            }
        }

        public bool UseVolParamsFromMetaData { get; set; }

        #endregion Properties

        /// <summary>
        /// Overrides the rotational center with the values specified herein
        /// </summary>
        /// <value><c>true</c> if [override rot cent]; otherwise, <c>false</c>.</value>
        public bool OverrideRotCent { get; set; }

        /// <summary>
        /// Gets or sets the explicit rot cent x.
        /// </summary>
        /// <value>The rot cent X.</value>
        public float ExplicitRotCentX { get; set; }

        /// <summary>
        /// Gets or sets the explicit rot cent y.
        /// </summary>
        /// <value>The rot cent Y.</value>
        public float ExplicitRotCentY { get; set; }

        /// <summary>
        /// Gets or sets the explicit rot cent z.
        /// </summary>
        /// <value>The rot cent Z.</value>
        public float ExplicitRotCentZ { get; set; }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>A copy of this param class</returns>
        public FBPRCUParameterBase Clone()
        {
            // The concrete runtime type must have a public parameterless constructor. Otherwise
            // GetConstructor returns null and the Invoke call fails.
            var type = GetType();
            var outPara = (FBPRCUParameterBase)type.GetConstructor(new Type[] { }).Invoke(new object[] { });
            // get the public properties
            foreach (var x in type.GetProperties())
            {
                // read only is not needed for cloning, therefore it can be neglected
                if (x.CanRead)
                {
                    // set the property in the cloned class accordingly
                    var prop = outPara.GetType().GetProperty(x.Name);
                    // Properties are copied by value, so array properties such as Origin are
                    // copied by reference. Origin has a setter, so its values are copied into the
                    // clone's own array.
                    if (prop.CanWrite)
                    {
                        try
                        {
                            // Setters that reject the value leave the clone's default in place,
                            // and no error is reported.
                            prop.SetValue(outPara, x.GetValue(this));
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            // some of the properties could have some constrains which cannot be checked prior
                            // hence simply handle it here
                        }
                    }
                }
            }

            return outPara;
        }
    }
}
