/*
 * Holds the noise quality parameters for three slices: above centre, below centre and bottom. It
 * also carries a validity flag and messages. One constructor wraps a caught exception; the other
 * takes the three measured parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.ImageNoise
{
    public sealed class ImageNoiseResult : IValidatableResult
    {
        /// <summary>
        /// Error variant. Each parameter is an empty ParamBaseClass, so readers get no null. The
        /// exception's message becomes the only validation message.
        /// </summary>
        public ImageNoiseResult(Exception exception)
        {
            NoiseAboveCenter = new ParamBaseClass();
            NoiseBelowCenter = new ParamBaseClass();
            NoiseBottom = new ParamBaseClass();

            IsValid = false;
            ValidationMessages = new List<string> {exception.Message};
        }

        public ImageNoiseResult(ParamBaseClass noiseAboveCenter, ParamBaseClass noiseBelowCenter,
            ParamBaseClass noiseBottom, IEnumerable<string> validationMessages = null)
        {
            NoiseAboveCenter = noiseAboveCenter ?? throw new ArgumentNullException(nameof(noiseAboveCenter));
            NoiseBelowCenter = noiseBelowCenter ?? throw new ArgumentNullException(nameof(noiseBelowCenter));
            NoiseBottom = noiseBottom ?? throw new ArgumentNullException(nameof(noiseBottom));
            // Null or empty messages give IsValid true, because a null count compared with 0
            // yields false. Any message makes it false. The sequence is kept as given, so a lazy
            // one is enumerated again by each reader.
            IsValid = !(validationMessages?.Count() > 0);
            ValidationMessages = validationMessages ?? Enumerable.Empty<string>();
        }

        public ParamBaseClass NoiseAboveCenter { get; }
        public ParamBaseClass NoiseBelowCenter { get; }
        public ParamBaseClass NoiseBottom { get; }

        public bool IsValid { get; }

        public IEnumerable<string> ValidationMessages { get; }
    }
}
