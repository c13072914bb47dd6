/*
 * Holds the result of an MTF computation: sampled curve, frequencies, MTF10 and MTF50 parameters,
 * and the region that was used. There are two ways to build it. The exception path creates empty
 * lists, new parameter objects and a default region, and marks the result invalid with the
 * exception message. The data path rejects any null argument and counts as valid only when no
 * validation messages are passed. The properties have no setters, but the parameter objects they
 * point to can still be changed, as the constancy step does with MTF50.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.ModulationTransferFunction
{
    public sealed class ModulationTransferFunctionResult : IValidatableResult
    {
        /// <summary>
        /// Every member is filled with a non-null empty object, so callers can read an error result
        /// without null checks.
        /// </summary>
        public ModulationTransferFunctionResult(Exception exception)
        {
            this.Curve = new List<double>();
            this.Frequencies = new List<double>();
            this.ModulationTransferFunction10 = new ParamBaseClass();
            this.ModulationTransferFunction50 = new ParamBaseClass();
            this.RegionOfInterest = new RoiBaseClass();
            this.IsValid = false;
            this.ValidationMessages = new List<string> {exception.Message};
        }

        /// <summary>
        /// Throws ArgumentNullException for the first null among curve, frequencies, the two
        /// parameters and the region; validationMessages alone may be null.
        /// </summary>
        public ModulationTransferFunctionResult(IList<double> curve, IList<double> frequencies,
            ParamBaseClass modulationTransferFunction10, ParamBaseClass modulationTransferFunction50,
            RoiBaseClass regionOfInterest, IEnumerable<string> validationMessages = null)
        {
            this.Curve = curve ?? throw new ArgumentNullException(nameof(curve));
            this.Frequencies = frequencies ?? throw new ArgumentNullException(nameof(frequencies));
            this.ModulationTransferFunction10 = modulationTransferFunction10 ??
                                                throw new ArgumentNullException(nameof(modulationTransferFunction10));
            this.ModulationTransferFunction50 = modulationTransferFunction50 ??
                                                throw new ArgumentNullException(nameof(modulationTransferFunction50));
            this.RegionOfInterest = regionOfInterest ??
                                    throw new ArgumentNullException(nameof(regionOfInterest));
            // Example: one message makes the result invalid; null or an empty sequence makes it
            // valid.
            IsValid = !(validationMessages?.Count() > 0);
            ValidationMessages = validationMessages ?? Enumerable.Empty<string>();
        }

        /// <summary>
        /// Curve and Frequencies keep the references passed in, so later changes to those lists are
        /// visible here.
        /// </summary>
        public IList<double> Curve { get; }
        public IList<double> Frequencies { get; }

        /// <inheritdoc />
        public bool IsValid { get; }

        public ParamBaseClass ModulationTransferFunction10 { get; }
        public ParamBaseClass ModulationTransferFunction50 { get; }
        public RoiBaseClass RegionOfInterest { get; }


        public IEnumerable<string> ValidationMessages { get; }
    }
}
