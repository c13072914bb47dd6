using System.Collections.Generic;

namespace Evvovik.DataProcessing.Plugins.WeightingCorrector
{
	/// <summary>
    /// Settings for <see cref="WeightingCorrectorPreProcessor"/>.
    /// </summary>
    [System.Serializable]
	[System.Xml.Serialization.XmlRoot("Params")]
    public class WeightingCorrectorParameter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WeightingCorrectorParameter"/> class.
        /// </summary>
        public WeightingCorrectorParameter()
        {
            // Assigning through the property runs the range check. The default 0.5 lies inside
            // [0.0, 1.0], so construction never throws.
            TransitionZone = 0.5f;
            // An empty list rather than null, so callers and the preset factories can add to
            // Operation without a null check.
            Operation = new List<ConeBeamWeightingMode>();
        }

        /// <summary>
        /// Creates a new instance of <see cref="WeightingCorrectorParameter"/> that has Parker&apos;s weighting function,
        /// X-Ray Geometry and COSB weighting function.
        /// </summary>
        public static WeightingCorrectorParameter CreateShortScanDefault()
        {
            // Only Operation is replaced here, so TransitionZone keeps the constructor's default
            // of 0.5.
            return new WeightingCorrectorParameter
            {
                Operation = new List<ConeBeamWeightingMode>
                {
                    ConeBeamWeightingMode.WEIGHT_PARKER_SMOOTH,
                    ConeBeamWeightingMode.WEIGHT_XG,
                    ConeBeamWeightingMode.WEIGHT_COSB
                }
            };
        }

        /// <summary>
        /// Creates a new instance of <see cref="WeightingCorrectorParameter"/> that has a single weight and no other operations set.
        /// </summary>
        /// <param name="weight">Weight to apply.</param>
        public static WeightingCorrectorParameter CreateSingleWeight(ConeBeamWeightingMode weight)
        {
            // Duplicate or repeated modes are not filtered; the list holds exactly the weight
            // passed in.
            return new WeightingCorrectorParameter { Operation = new List<ConeBeamWeightingMode> { weight } };
        }

        /// <summary>
        /// Creates a new instance of <see cref="WeightingCorrectorParameter"/> that has the COSB
        /// weighting function followed by the shifted detector weighting function.
        /// </summary>
		public static WeightingCorrectorParameter CreateShiftedDetectorPreWeight()
        {
            // Reuses the single-weight preset so that COSB is first in the list and the shifted
            // detector weight follows it, since Operation is applied in list order.
            var p = CreateSingleWeight(ConeBeamWeightingMode.WEIGHT_COSB);
            p.Operation.Add(ConeBeamWeightingMode.WEIGHT_SHIFTED_DETECTOR);

            return p;
        }

        /// <summary>
        /// Gets or sets the list of weighting operations in respective order to apply.
        /// </summary>
        /// <value>
        /// The operations.
        /// </value>
        public List<ConeBeamWeightingMode> Operation { get; set; }

        /// <summary>
        /// Gets or sets the transition zone.
        /// </summary>
        /// <value>
        /// A value in the range [0.0, 1.0].
        /// </value>
			private float _transZone;
			/// <summary>
			/// Callers, including XML deserialization, that set a value outside [0.0, 1.0] get an
			/// ArgumentOutOfRangeException.
			/// </summary>
			public float TransitionZone
        {
            get => _transZone;
            set
            {
                // Both bounds are inclusive, so 0 and 1 are accepted. NaN fails both comparisons
                // and is rejected, and an invalid value leaves the previous value in place.
                if (value >= 0 && value <= 1)
					_transZone = value;
                else
                    throw new System.ArgumentOutOfRangeException(nameof(TransitionZone), value, "Allowed range: [0.0, 1.0]");
            }
        }
    }

	/// <summary>
    /// Weighting modes
    /// </summary>
    public enum ConeBeamWeightingMode
    {
        /// <summary>
        /// The weight parker
        /// </summary>
        WEIGHT_PARKER = 1,

        /// <summary>
        /// The weight parker smooth
        /// </summary>
        WEIGHT_PARKER_SMOOTH = 16 + WEIGHT_PARKER,

        /// <summary>
        /// The weight wesarg
        /// </summary>
        WEIGHT_WESARG = 2,

        /// <summary>
        /// The weight XG
        /// </summary>
        WEIGHT_XG = 16 * 16,

        /// <summary>
        /// The weight cosb
        /// </summary>
        WEIGHT_COSB = 4 * 1024, // Like Metz paper (Noo et al., Egmond et al.)

        /// <summary>
        /// The weight shifted detector
        /// </summary>
        WEIGHT_SHIFTED_DETECTOR = 2 * 4 * 1024 // Weights like in Wang's "Convolution-backprojection for large damped short-scan CBCT artifact reduction"
    }
}
