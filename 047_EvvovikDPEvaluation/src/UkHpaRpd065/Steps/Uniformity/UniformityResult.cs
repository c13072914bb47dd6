/*
 * Carries three uniformity quality parameters and the mean ROI value per slice, plus a validity
 * flag and messages. UniformityStep reads those means back as baselines on its next call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.Uniformity
{
    public sealed class UniformityResult : IValidatableResult
    {
        /// <summary>
        /// Error variant with empty parameters and NaN means. A later UniformityStep call given
        /// this result treats the NaN values as present baselines, not missing ones, so they become
        /// its references.
        /// </summary>
        public UniformityResult(Exception exception)
        {
            IsValid = false;
            UniformityAboveCenter = new ParamBaseClass();
            UniformityBelowCenter = new ParamBaseClass();
            UniformityBottom = new ParamBaseClass();
            RoiMean = (double.NaN, double.NaN, double.NaN);
            ValidationMessages = new List<string> {exception.Message};
        }

        public UniformityResult(ParamBaseClass uniformityAboveCenter, ParamBaseClass uniformityBelowCenter,
            ParamBaseClass uniformityBottom, (double HighDense, double MidDense, double AirCylinder) roiMean,
            IEnumerable<string> validationMessages = null)
        {
            // Valid when messages are null or empty; any message makes it invalid.
            IsValid = !(validationMessages?.Count() > 0);
            // Each parameter is required; a null throws ArgumentNullException.
            UniformityAboveCenter = uniformityAboveCenter ?? throw new ArgumentNullException(nameof(UniformityAboveCenter));
            UniformityBelowCenter = uniformityBelowCenter ?? throw new ArgumentNullException(nameof(UniformityBelowCenter));
            UniformityBottom = uniformityBottom ?? throw new ArgumentNullException(nameof(UniformityBottom));
            RoiMean = roiMean;
            ValidationMessages = validationMessages ?? Enumerable.Empty<string>();
        }

        public bool IsValid { get; }
        public ParamBaseClass UniformityAboveCenter { get; }
        public ParamBaseClass UniformityBelowCenter { get; }
        public ParamBaseClass UniformityBottom { get; }

        /// <summary>
        /// HighDense comes from the above-centre slice, MidDense from below centre, and AirCylinder
        /// from the bottom slice.
        /// </summary>
        public (double HighDense, double MidDense, double AirCylinder) RoiMean { get; }

        public IEnumerable<string> ValidationMessages { get; }
    }
}
