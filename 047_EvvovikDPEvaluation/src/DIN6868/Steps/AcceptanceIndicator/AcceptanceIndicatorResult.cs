/*
 * Holds the outcome of the acceptance-indicator computation: a quality-indicator parameter, a
 * validity flag and messages. The exception constructor gives an empty parameter marked invalid
 * with the exception message. The other constructor derives validity from the messages passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.DIN6868.Steps.AcceptanceIndicator
{
    public sealed class AcceptanceIndicatorResult : IValidatableResult
    {
        public AcceptanceIndicatorResult(Exception exception)
        {
            QualityIndicator = new ParamBaseClass();
            IsValid = false;
            ValidationMessages = new List<string> {exception.Message};
        }

        public AcceptanceIndicatorResult(
            ParamBaseClass qualityIndicator,
            IEnumerable<string> validationMessages = null)
        {
            QualityIndicator = qualityIndicator ?? throw new ArgumentNullException(nameof(qualityIndicator));
            // Null and empty messages both give IsValid true; one or more messages give false.
            IsValid = !(validationMessages?.Count() > 0);
            ValidationMessages = validationMessages ?? Enumerable.Empty<string>();
        }

        public ParamBaseClass QualityIndicator { get; }
        public bool IsValid { get; }
        public IEnumerable<string> ValidationMessages { get; }
    }
}
