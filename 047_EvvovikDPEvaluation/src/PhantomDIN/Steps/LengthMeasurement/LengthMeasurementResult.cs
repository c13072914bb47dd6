/*
 * Carries the outcome of a length measurement in one of two forms. The failure form is invalid,
 * holds an empty spatial parameter, and uses the exception message as its only validation message.
 * The data form holds a required spatial parameter and is valid only when no validation messages
 * are given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.LengthMeasurement
{
    public sealed class LengthMeasurementResult : IValidatableResult
    {
        public LengthMeasurementResult(Exception exception)
        {
            this.IsValid = false;
            this.Spatial = new ParamBaseClass();
            this.ValidationMessages = new List<string> {exception.Message};
        }

        public LengthMeasurementResult(ParamBaseClass spatial, IEnumerable<string> validationMessages = null)
        {
            // Null or empty messages mean valid, and any message means invalid; Count() walks the
            // whole sequence once.
            IsValid = !(validationMessages?.Count() > 0);
            this.Spatial = spatial ?? throw new ArgumentNullException(nameof(spatial));
            ValidationMessages = validationMessages ?? Enumerable.Empty<string>();
        }

        /// <inheritdoc />
        public bool IsValid { get; }

        public ParamBaseClass Spatial { get; }

        public IEnumerable<string> ValidationMessages { get; }
    }
}
