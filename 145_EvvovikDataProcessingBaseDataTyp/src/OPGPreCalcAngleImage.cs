using System;

using Evvovik.DataProcessing.Base.Interfaces;
namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// This class shall provide basic functionality for OPGImages and derived classes ...
    /// </summary>
    /// <typeparam name="T"> Type of the image basis ...</typeparam>
    public class OPGPreCalcAngleImage<T> : BasicOPGImage<T>, IOPGPreCalcAngleImage<T>
    {
        #region Constructors

        /// <summary>
        /// CTOR for OPGimages
        /// </summary>
        /// <param name="width">width in pixels</param>
        /// <param name="height">hight in pixels</param>
        public OPGPreCalcAngleImage(int width, int height)
            : base(width, height)
        {
            // Layer angle defaults to 0 degrees when none is given.
            this.LayerAngle = 0.0f;
        }

        /// <summary>
        /// CTOR for OPGimages
        /// </summary>
        /// <param name="width">width in pixels</param>
        /// <param name="height">hight in pixels</param>
        /// <param name="layerAngle">layer angle of panorama image in degree</param>
        public OPGPreCalcAngleImage(int width, int height, float layerAngle)
            : base(width, height)
        {
            // Angle in degrees, per the parameter doc. The value is stored without range checking.
            this.LayerAngle = layerAngle;
        }

        /// <summary>
        /// CTOR for OPGimages
        /// </summary>
        /// <param name="width">width in pixels</param>
        /// <param name="height">hight in pixels</param>
        /// <param name="data">array containing rasterdata</param>
        public OPGPreCalcAngleImage(int width, int height, T[] data)
            : base(width, height, data)
        {
            // Raster data goes to the base constructor, and the angle defaults to 0.
            this.LayerAngle = 0.0f;
        }

        /// <summary>
        /// CTOR for OPGimages
        /// </summary>
        /// <param name="width">width in pixels</param>
        /// <param name="height">hight in pixels</param>
        /// <param name="data">array containing rasterdata</param>
        /// <param name="layerAngle">layer angle of panorama image in degree</param>
        public OPGPreCalcAngleImage(int width, int height, T[] data, float layerAngle)
            : base(width, height, data)
        {
            this.LayerAngle = layerAngle;
        }

        /// <summary>
        /// CTOR for copying OPGImages
        /// </summary>
        /// <param name="rhs">right hand side (source) of the copy  </param>
        public OPGPreCalcAngleImage(OPGPreCalcAngleImage<T> rhs) : base(rhs)
        {
            // Base copies the image part from rhs. The angle is copied here. A null rhs is not
            // guarded in this class.
            this.LayerAngle = rhs.LayerAngle;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Tags which layer angle this precalculated panorama was computed for. The class itself
        /// never reads it.
        /// </summary>
        public float LayerAngle { get; set; }

        #endregion Properties
    }
}
