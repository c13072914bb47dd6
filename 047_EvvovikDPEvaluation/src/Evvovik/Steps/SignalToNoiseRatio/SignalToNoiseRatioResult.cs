/*
 * Wraps the SNR quality parameter with a validity flag and messages. The exception constructor
 * yields an invalid result holding an empty ParamBaseClass and the exception's message. The other
 * constructor requires a non-null parameter and is valid exactly when the messages are null or
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.Phobos.Common;
using Evvovik.DPEvaluation.Shared;
using Evvovik.DPEvaluation.Shared.Extensions;


namespace Evvovik.DPEvaluation.Evvovik.Steps.SignalToNoiseRatio
{
    public sealed class SignalToNoiseRatioResult : IValidatableResult
    {
        public SignalToNoiseRatioResult(Exception exception)
        {
            SignalToNoiseRatio = new ParamBaseClass();
            IsValid = false;
            ValidationMessages = new List<string> { exception.Message };
        }

        public SignalToNoiseRatioResult(ParamBaseClass signalToNoiseRatio, 
                                        IEnumerable<string>? validationMessages = null)
        {
            SignalToNoiseRatio = signalToNoiseRatio ?? throw new ArgumentNullException(nameof(signalToNoiseRatio));
            IsValid = validationMessages?.Count() > 0 == false;
            ValidationMessages = validationMessages ?? Enumerable.Empty<string>();
        }

        public ParamBaseClass SignalToNoiseRatio { get; }

        public bool IsValid { get; }

        public IEnumerable<string> ValidationMessages { get; }
    }
}
