/*
 * Holds the homogeneity-indicator parameter together with a validity flag and messages; the
 * exception constructor gives an empty parameter marked invalid with the exception message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.DIN6868.Steps.Homogeneity
{
    public sealed class HomogeneityResult : IValidatableResult
    {
        public HomogeneityResult(Exception exception)
        {
            IsValid = false;
            Homogeneity = new ParamBaseClass();
            ValidationMessages = new List<string> { exception.Message };
        }

        public HomogeneityResult(
            ParamBaseClass homogeneity,
            IEnumerable<string> validationMessages = null)
        {
            // Validity comes from the messages alone: null or empty means valid, whatever the
            // parameter's value.
            IsValid = !(validationMessages?.Count() > 0);
            Homogeneity = homogeneity ?? throw new ArgumentNullException(nameof(homogeneity));
            ValidationMessages = validationMessages ?? Enumerable.Empty<string>();
        }

        public bool IsValid { get; }
        public ParamBaseClass Homogeneity { get; }
        public IEnumerable<string> ValidationMessages { get; }
    }
}
