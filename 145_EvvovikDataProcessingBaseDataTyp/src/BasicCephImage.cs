/*
 * Carries a dose-area product, a voltage in kV, a current in mA and a left/right marker
 * description alongside a reconstructed image. The size, data and IImage constructors reset these
 * values through Initialize. Only the ICephImage copy constructor takes them from its source,
 * reading ExposurekV and ExposuremA into VoltageKV and ElectricCurrentMA.
 */
using Evvovik.DataProcessing.Base.Definitions;

using Evvovik.DataProcessing.Base.Interfaces;
namespace Evvovik.DataProcessing.Base.DataTypes
{
    public class BasicCephImage<T> : ReconstructedImage<T>, ICephImage<T>
    {
        #region constructors

        public BasicCephImage(int width, int height)
            : base(width, height)
        {
            Initialize();
        }

        public BasicCephImage(int width, int height, T[] data)
            : base(width, height, data)
        {
            Initialize();
        }

        public BasicCephImage(ICephImage<T> rhs)
            : base(rhs)
        {
            LRDescription = rhs.LRDescription;
            DoseAreaProduct = rhs.DoseAreaProduct;
            VoltageKV = rhs.ExposurekV;
            ElectricCurrentMA = rhs.ExposuremA;
        }

        /// <summary>
        /// A conversion from any image copies only what the base constructor copies; the four
        /// values here start from the Initialize defaults.
        /// </summary>
        public BasicCephImage(IImage<T> rhs)
            : base(rhs)
        {
            Initialize();
        }

        #endregion constructors
        #region ICephImage<T> properties

        public int DoseAreaProduct
        {
            get;
            set;
        }

        public float ElectricCurrentMA
        {
            get;
            set;
        }

        public LRDescriptionType LRDescription
        {
            get;
            set;
        }

        public float VoltageKV
        {
            get;
            set;
        }
        #endregion ICephImage<T> properties

        #region private
        /// <summary>
        /// Runs after the base constructor, so pixel data passed in is kept and only these four
        /// values are set.
        /// </summary>
        private void Initialize()
        {
            LRDescription = new LRDescriptionType
                            {
                                Position = LRDescriptionType.PositionType.UNKNOWN,
                                Letter = LRDescriptionType.LetterType.NO_MARKER
                            };

            DoseAreaProduct = -1;
            VoltageKV = 0;
            ElectricCurrentMA = 0; 
        }
        #endregion private
    }
}
