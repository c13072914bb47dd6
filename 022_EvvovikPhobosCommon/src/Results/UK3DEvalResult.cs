/*
 * Extends the shared MTF result with noise, material, uniformity, spatial resolution and CNR
 * quality parameters and the three uniformity region means. The constructor requires the CNR and
 * the three uniformity parameters and stores the others unchecked. It converts the means from a
 * named tuple into the nested RoiMean, rounded to two decimals. No property here has an XmlElement
 * attribute, so XML uses the property names and omits null ones.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvovik.Phobos.Common.Results
{
    [Serializable]
    [XmlInclude(typeof(DPEvalResult))]
    public sealed class UK3DEvalResult : DPEvalResult
    {
        /// <summary>
        /// Parameterless constructor for XmlSerializer; UniformityRoiMean and all parameters start
        /// null.
        /// </summary>
        private UK3DEvalResult() : base(null, null, null, null, null, null)
        { }

        #region ------------------   CONSTRUCTORS   ------------------

        /// <summary>
        /// Argument order differs from assignment order: tifImageBytes comes first and the MTF data
        /// last, and spatialQualityParam feeds SpatialResolutionQualityParam.
        /// </summary>
        public UK3DEvalResult(
            byte[] tifImageBytes,
            ParamBaseClass noiseAboveCenter,
            ParamBaseClass noiseBelowCenter,
            ParamBaseClass noiseBottom,
            ParamBaseClass materialAir,
            ParamBaseClass materialPMMA,
            ParamBaseClass materialPVC,
            ParamBaseClass uniformityAboveCenter,
            ParamBaseClass uniformityBelowCenter,
            ParamBaseClass uniformityBottom,
            (double aboveCenter, double belowCenter, double bottom) uniformityRoiMean,
            ParamBaseClass spatialQualityParam,
            ParamBaseClass spatialSagittalQualityParam,
            ParamBaseClass spatialCoronalQualityParam,
            ParamBaseClass cnrQualityParam,
            List<double> mtf,
            ParamBaseClass mtf10QualityParam,
            ParamBaseClass mtf50QualityParam,
            RoiBaseClass mtfRoi,
            List<double> frequency)
            : base(mtf10QualityParam, mtf50QualityParam, mtf, frequency, tifImageBytes, mtfRoi)
        {
            // When several arguments are null, cnrQualityParam is reported first, then the
            // uniformity parameters in above-center, below-center, bottom order.
            CNRQualityParam = cnrQualityParam ?? throw new ArgumentNullException(nameof(cnrQualityParam));
            NoiseAboveCenter = noiseAboveCenter;
            NoiseBelowCenter = noiseBelowCenter;
            NoiseBottom = noiseBottom;
            MaterialAir = materialAir;
            MaterialPMMA = materialPMMA;
            MaterialPVC = materialPVC;
            UniformityAboveCenter = uniformityAboveCenter ?? throw new ArgumentNullException(nameof(uniformityAboveCenter));
            UniformityBelowCenter = uniformityBelowCenter ?? throw new ArgumentNullException(nameof(uniformityBelowCenter));
            UniformityBottom = uniformityBottom ?? throw new ArgumentNullException(nameof(uniformityBottom));
            UniformityRoiMean = new RoiMean(uniformityRoiMean);
            SpatialResolutionQualityParam = spatialQualityParam;
            SpatialResolutionSagittalQualityParam = spatialSagittalQualityParam;
            SpatialResolutionCoronalQualityParam = spatialCoronalQualityParam;
        }

        #endregion ------------------   CONSTRUCTORS   ------------------

        #region ------------------   PROPERTIES   ------------------
        public ParamBaseClass CNRQualityParam { get; set; }

        public ParamBaseClass NoiseAboveCenter { get; set; }

        public ParamBaseClass NoiseBelowCenter { get; set; }

        public ParamBaseClass NoiseBottom { get; set; }

        public ParamBaseClass UniformityAboveCenter { get; set; }

        public ParamBaseClass UniformityBelowCenter { get; set; }

        public ParamBaseClass UniformityBottom { get; set; }

        public RoiMean UniformityRoiMean { get; set; }

        public ParamBaseClass SpatialResolutionQualityParam { get; set; }

        public ParamBaseClass SpatialResolutionSagittalQualityParam { get; set; }

        public ParamBaseClass SpatialResolutionCoronalQualityParam { get; set; }

        public ParamBaseClass MaterialAir { get; set; }

        public ParamBaseClass MaterialPMMA { get; set; }

        public ParamBaseClass MaterialPVC { get; set; }

        #endregion
        
        /// <summary>
        /// A plain class with settable properties and a parameterless constructor, so XmlSerializer
        /// can read and write the means.
        /// </summary>
        [Serializable]
        public class RoiMean
        {
            public double AboveCenter { get; set; }

            public double BelowCenter { get; set; }

            public double Bottom { get; set; }

            public RoiMean()
            {
            }

            /// <summary>
            /// Rounds away from zero to two decimals: 1.125 becomes 1.13 and -1.125 becomes -1.13,
            /// where the default banker's rounding would give 1.12.
            /// </summary>
            public RoiMean((double aboveCenter, double belowCenter, double bottom) v)
            {
                AboveCenter = Math.Round(v.aboveCenter, 2, MidpointRounding.AwayFromZero);
                BelowCenter = Math.Round(v.belowCenter, 2, MidpointRounding.AwayFromZero);
                Bottom = Math.Round(v.bottom, 2, MidpointRounding.AwayFromZero);
            }

            /// <summary>
            /// Returns the values in the constructor's input order, so RoiMean(t).ToTuple() gives t
            /// rounded to two decimals.
            /// </summary>
            public (double, double, double) ToTuple() => (AboveCenter, BelowCenter, Bottom);
        }
    }
}
