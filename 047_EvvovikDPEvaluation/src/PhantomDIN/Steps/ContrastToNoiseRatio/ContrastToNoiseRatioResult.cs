using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DPEvaluation.Common.Interop;
using Evvovik.DPEvaluation.Shared;
using Evvovik.DPEvaluation.Shared.Extensions;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.ContrastToNoiseRatio
{
    /// <summary>
    /// Result of the contrast to noise ratio step.
    /// </summary>
    public sealed class ContrastToNoiseRatioResult : IValidatableResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContrastToNoiseRatioResult"/> class.
        /// </summary>
        /// <param name="exception">The exception during the contrast to noise ratio calculation
        /// containing information about the error.</param>
        public ContrastToNoiseRatioResult(Exception exception)
        {
            // An error result carries a zero contrast and an empty parameter set, so callers must
            // check IsValid before reading values.
            OptimalContrast = 0;
            ContrastToNoiseRatio = new ParamBaseClass();
            IsValid = false;
            // The exception message becomes the only validation message.
            ValidationMessages = new List<string>(new[]
                                                      {
                                                          exception.Message
                                                      });
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContrastToNoiseRatioResult"/> class.
        /// </summary>
        /// <param name="optimalContrast">The optimal contrast that has been used during CNR calculation.</param>
        /// <param name="contrastToNoiseRation">The resulting CNR data.</param>
        /// <param name="validationMessages">The validation messages.</param>
        public ContrastToNoiseRatioResult(double optimalContrast, ParamBaseClass contrastToNoiseRation, IEnumerable<string> validationMessages = null)
        {
            OptimalContrast = optimalContrast;
            // A null CNR parameter set is rejected; only the error constructor produces an empty
            // one.
            ContrastToNoiseRatio = contrastToNoiseRation ?? throw new ArgumentNullException(nameof(contrastToNoiseRation));
            // The result is valid only when there are no validation messages; a null or empty
            // sequence both count as valid.
            IsValid = !(validationMessages != null && validationMessages.Count() > 0);

            // Null is replaced by an empty sequence so consumers can enumerate without a null
            // check.
            ValidationMessages = validationMessages ?? Enumerable.Empty<string>();
        }

        /// <summary>
        /// Gets the optimal with that that has been used during CNR calculation.
        /// </summary>
        public double OptimalContrast { get; }

        /// <summary>
        /// Gets the resulting parameters for the contrast to noise ratio (CNR) calculation.
        /// </summary>
        public ParamBaseClass ContrastToNoiseRatio { get; }

        /// <summary>
        /// Gets a value indicating whether the result itself is valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsValid { get; }

        /// <summary>
        /// Gets the validation messages.
        /// </summary>
        public IEnumerable<string> ValidationMessages { get; }
    }
}
