/*
 * Holds the air, PMMA and PVC intensity quality parameters with a validity flag and messages. One
 * constructor wraps a caught exception; the other requires all three parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.MaterialIntensity
{
    public sealed class MaterialIntensityResult : IValidatableResult
    {
        public MaterialIntensityResult(Exception exception)
        {
            PVC = new ParamBaseClass();
            PMMA = new ParamBaseClass();
            Air = new ParamBaseClass();

            IsValid = false;
            ValidationMessages = new List<string> {exception.Message};
        }

        /// <summary>
        /// Arguments come in the order air, PMMA, PVC, which differs from the property order. A
        /// null parameter throws ArgumentNullException. Null or empty messages leave the result
        /// valid.
        /// </summary>
        public MaterialIntensityResult(ParamBaseClass air, ParamBaseClass pmma, ParamBaseClass pvc,
            IEnumerable<string> validationMessages = null)
        {
            Air = air ?? throw new ArgumentNullException(nameof(air));
            PMMA = pmma ?? throw new ArgumentNullException(nameof(pmma));
            PVC = pvc ?? throw new ArgumentNullException(nameof(pvc));
            IsValid = !(validationMessages?.Count() > 0);
            ValidationMessages = validationMessages ?? Enumerable.Empty<string>();
        }

        public ParamBaseClass PVC { get; }
        public ParamBaseClass PMMA { get; }
        public ParamBaseClass Air { get; }

        public bool IsValid { get; }

        public IEnumerable<string> ValidationMessages { get; }
    }
}
