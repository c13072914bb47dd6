/*
 * Holds the yearly dose-constancy outcome: the constancy parameter, the rotation-center dose as
 * both a plain number and a parameter, and the measured dose. The exception constructor zeroes the
 * numbers, gives empty parameters and marks the result invalid with the exception message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.DIN6868.Steps.DoseConstancy
{
    public sealed class DoseConstancyResult : IValidatableResult
    {
        public DoseConstancyResult(Exception exception)
        {
            DoseConstancy = new ParamBaseClass();
            DoseInRotationCenter = 0;
            IsoCenterDose = new ParamBaseClass();
            MeasuredDoseMean = 0;
            IsValid = false;
            ValidationMessages = new List<string> {exception.Message};
        }

        public DoseConstancyResult(
            ParamBaseClass doseConstancy,
            double doseInRotationCenter,
            ParamBaseClass isoCenterDose,
            double measuredDoseMean,
            IEnumerable<string> validationMessages = null)
        {
            // Both parameters must be non-null, while the doses are taken as given, including zero
            // or negative values.
            DoseConstancy = doseConstancy ?? throw new ArgumentNullException(nameof(doseConstancy));
            DoseInRotationCenter = doseInRotationCenter;
            IsoCenterDose = isoCenterDose ?? throw new ArgumentNullException(nameof(isoCenterDose));
            MeasuredDoseMean = measuredDoseMean;
            // One or more messages make the result invalid.
            IsValid = !(validationMessages?.Count() > 0);
            ValidationMessages = validationMessages ?? Enumerable.Empty<string>();
        }

        public ParamBaseClass DoseConstancy { get; }

        public double DoseInRotationCenter { get; }

        public ParamBaseClass IsoCenterDose { get; }

        public double MeasuredDoseMean { get; }

        public bool IsValid { get; }
        public IEnumerable<string> ValidationMessages { get; }
    }
}
