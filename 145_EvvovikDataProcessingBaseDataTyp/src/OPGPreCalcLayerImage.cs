using System;

using Evvovik.DataProcessing.Base.Interfaces;
namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// This class shall provide basic functionality for OPGImages and derived classes ...
    /// </summary>
    /// <typeparam name="T"> Type of the image basis ...</typeparam>
    public class OPGPreCalcLayerImage<T> : BasicOPGImage<T>, IOPGPreCalcLayerImage<T>
    {
        #region Constructors

        /// <summary>
        /// CTOR for OPGimages
        /// </summary>
        /// <param name="width">width in pixels</param>
        /// <param name="height">hight in pixels</param>
        public OPGPreCalcLayerImage(int width, int height) : base(width, height)
        {
            // Layer shift defaults to 0 mm when none is given.
            this.LayerShift = 0.0f;
        }

        /// <summary>
        /// CTOR for OPGimages
        /// </summary>
        /// <param name="width">width in pixels</param>
        /// <param name="height">hight in pixels</param>
        /// <param name="layerShift">layer shift of panorama image in mm</param>
        public OPGPreCalcLayerImage(int width, int height, float layerShift) : base(width, height)
        {
            // Shift in millimetres, per the parameter doc. The value is stored without range
            // checking.
            this.LayerShift = layerShift;
        }
        
        /// <summary>
        /// CTOR for OPGimages
        /// </summary>
        /// <param name="width">width in pixels</param>
        /// <param name="height">hight in pixels</param>
        /// <param name="data">array containing rasterdata</param>
        /// <param name="layerShift">layer shift of panorama image in mm</param>
        public OPGPreCalcLayerImage(int width, int height, T[] data, float layerShift)
            : base(width, height, data)
        {
            this.LayerShift = layerShift;
        }

        /// <summary>
        /// CTOR for OPGimages
        /// </summary>
        /// <param name="width">width in pixels</param>
        /// <param name="height">hight in pixels</param>
        /// <param name="data">array containing rasterdata</param>
        public OPGPreCalcLayerImage(int width, int height, T[] data)
            : base(width, height, data)
        {
            // Raster data goes to the base constructor, and the shift defaults to 0.
            this.LayerShift = 0.0f;
        }

        /// <summary>
        /// CTOR for copying OPGImages
        /// </summary>
        /// <param name="rhs">right hand side (source) of the copy  </param>
        public OPGPreCalcLayerImage(OPGPreCalcLayerImage<T> rhs)
            : base(rhs)
        {
            // Base copies the image part from rhs. The shift is copied here, and a null rhs is not
            // guarded in this class.
            this.LayerShift = rhs.LayerShift;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Tags which layer shift this precalculated panorama was computed for. The class itself
        /// never reads it.
        /// </summary>
        public float LayerShift { get; set; }

        #endregion Properties
    }
}
