/*
 * Adds state flags and correction factors to a reconstructed image: projection completeness,
 * auto-focus, gap image, constant projection ratio, reference layer, two auto correction factors
 * and a left/right marker description. The size and data constructors set all of them to false,
 * 0.0 and an UNKNOWN/NO_MARKER description through Initialize. The copy constructor takes them
 * from another IOPGImage after the base copy has run.
 */
using Evvovik.DataProcessing.Base.Definitions;

using Evvovik.DataProcessing.Base.Interfaces;
namespace Evvovik.DataProcessing.Base.DataTypes
{
    public class BasicOPGImage<T> : ReconstructedImage<T>, IOPGImage<T>
    {
        #region constructors

        public BasicOPGImage(int width, int height)
            : base(width, height)
        {
            Initialize();
        }

        public BasicOPGImage(int width, int height, T[] data)
            : base(width, height, data)
        {
            Initialize();
        }

        public BasicOPGImage(IOPGImage<T> rhs)
            : base(rhs)
        {
            // ProjectionsComplete is filled from the source's ReconstructionComplete value; the
            // remaining properties are copied under matching names.
            ProjectionsComplete = rhs.ReconstructionComplete;
            IsAutoFocus = rhs.IsAutoFocus;
            IsGapImage = rhs.IsGapImage;
            IsConstantProjectionRatio = rhs.IsConstantProjectionRatio;
            IsReferenceLayer = rhs.IsReferenceLayer;
            LRDescription = rhs.LRDescription;
            AutoCorrFactorX = rhs.AutoCorrFactorX;
            AutoCorrFactorY = rhs.AutoCorrFactorY;
        }

        #endregion constructors

        #region properties

        public double AutoCorrFactorX
        {
            get;
            set;
        }

        public double AutoCorrFactorY
        {
            get;
            set;
        }

        public bool IsAutoFocus
        {
            get;
            set;
        }

        public bool IsConstantProjectionRatio
        {
            get;
            set;
        }

        public bool IsGapImage
        {
            get;
            set;
        }

        public bool IsReferenceLayer
        {
            get;
            set;
        }

        public LRDescriptionType LRDescription
        {
            get;
            set;
        }

        public bool ProjectionsComplete
        {
            get;
            set;
        }
        #endregion properties

        #region private
        /// <summary>
        /// Runs after the base constructor has stored any data array, so only these properties are
        /// reset and the pixels are left as they are.
        /// </summary>
        private void Initialize()
        {
            ProjectionsComplete = false;
            IsAutoFocus = false;
            IsGapImage = false;
            IsConstantProjectionRatio = false;
            IsReferenceLayer = false;
            AutoCorrFactorX = 0.0;
            AutoCorrFactorY = 0.0;
            LRDescription = new LRDescriptionType()
            {
                Position = LRDescriptionType.PositionType.UNKNOWN,
                Letter = LRDescriptionType.LetterType.NO_MARKER
            };
        }
        #endregion private
    }
}
