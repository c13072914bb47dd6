#region Using directives

using System.Collections.Generic;

using Evvovik.DataProcessing.Base.Interfaces;

#endregion

namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    ///     Class of Pan/OPG image reconstructed
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class OPGImage<T> : ReconstructedImage<T>, IOPGImage<T>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OPGImage{T}"/> class.
        /// </summary>
        /// <param name="width">
        /// The image width
        /// </param>
        /// <param name="height">
        /// The image height
        /// </param>
        public OPGImage(int width, int height): base(width, height)
        {
            // Runs after the base constructor, which has already reset the reconstruction fields;
            // this resets the OPG-specific flags and factors.
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OPGImage{T}"/> class.
        /// </summary>
        /// <param name="width">
        /// The image width
        /// </param>
        /// <param name="height">
        /// The image height
        /// </param>
        /// <param name="data">
        /// The image data
        /// </param>
        public OPGImage(int width, int height, T[] data)
            : base(width, height, data)
        {
            Initialize();
        }

		#endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Auto correction factor value in x-direction
        /// </summary>
        public double AutoCorrFactorX { get; set; }

        /// <summary>
        ///     Auto correction factor value in Y-direction
        /// </summary>
        public double AutoCorrFactorY { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether is auto focus.
        /// </summary>
        public bool IsAutoFocus { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether is constant projection ratio.
        /// </summary>
        public bool IsConstantProjectionRatio { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether is gap image.
        /// </summary>
        public bool IsGapImage { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether is reference layer.
        /// </summary>
        public bool IsReferenceLayer { get; set; }

        /// <summary>
        ///     The get information as dictionary.
        /// </summary>
        /// <returns>
        ///     The <see cref="Dictionary" />.
        /// </returns>
        public override Dictionary<string, object> GetOutputInformation()
        {
            // Key names must not clash with keys already added by ReconstructedImage or
            // BasicImage, or Add throws.
            var returnValue = base.GetOutputInformation();
            returnValue.Add("AutoCorrFactorX", AutoCorrFactorX);
            returnValue.Add("AutoCorrFactorY", AutoCorrFactorY);
            returnValue.Add("IsAutoFocus", IsAutoFocus);
            returnValue.Add("IsGapImage", IsGapImage);
            returnValue.Add("IsConstantProjectionRatio", IsConstantProjectionRatio);
            returnValue.Add("IsReferenceLayer", IsReferenceLayer);
            return returnValue;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the OPG defaults: all flags false and both correction factors 0.0.
        /// </summary>
        private void Initialize()
        {
            IsAutoFocus = false;
            IsGapImage = false;
            IsConstantProjectionRatio = false;
            IsReferenceLayer = false;
            AutoCorrFactorX = 0.0;
            AutoCorrFactorY = 0.0;
        }

        #endregion
    }
}
