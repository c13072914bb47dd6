/*
 * Holds the dose-reproducibility outcome: the rotation-center dose, the reproducibility and
 * isocenter parameters, and the mean measured dose. The exception constructor gives zeros, empty
 * parameters and an invalid flag with the exception message. The other constructor rejects null
 * parameters and is valid only when no messages are given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.DIN6868.Steps.DoseReproducibility
{
    public sealed class DoseReproducibilityResult : IValidatableResult
    {
        public DoseReproducibilityResult(Exception exception)
        {
            DoseInRotationCenter = 0;
            DoseReproducibility = new ParamBaseClass();
            IsoCenterDose = new ParamBaseClass();
            MeasuredDoseMean = 0;
            IsValid = false;
            ValidationMessages = new List<string> {exception.Message};
        }

        public DoseReproducibilityResult(
            double doseInRotationCenter,
            ParamBaseClass doseReproducibility,
            ParamBaseClass isoCenterDose,
            double measuredDoseMean,
            IEnumerable<string> validationMessages = null)
        {
            DoseInRotationCenter = doseInRotationCenter;
            DoseReproducibility = doseReproducibility ?? throw new ArgumentNullException(nameof(doseReproducibility));
            IsoCenterDose = isoCenterDose ?? throw new ArgumentNullException(nameof(isoCenterDose));
            MeasuredDoseMean = measuredDoseMean;
            IsValid = !(validationMessages?.Count() > 0);
            ValidationMessages = validationMessages ?? Enumerable.Empty<string>();
        }

        /// <summary>
        /// The acceptance indicator reads this as its dose input, and it stays at full double
        /// precision, unlike the value of the isocenter parameter.
        /// </summary>
        public double DoseInRotationCenter { get; }

        public ParamBaseClass DoseReproducibility { get; }

        public ParamBaseClass IsoCenterDose { get; }

        public double MeasuredDoseMean { get; }

        public bool IsValid { get; }
        public IEnumerable<string> ValidationMessages { get; }
    }
}
