namespace Evvovik.DPEvaluation.PhantomEvvovik.Steps.ModulationTransferFunction
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using global::Evvovik.DPEvaluation.Shared;
    using global::Evvovik.Phobos.Common;


    /// <summary>
    /// Contains the modulation transfer function step result.
    /// </summary>
    public sealed class ModulationTransferFunctionResult : IValidatableResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModulationTransferFunctionResult"/> class.
        /// </summary>
        /// <param name="exception">The exception, which lead to the invalid result.</param>
        public ModulationTransferFunctionResult(Exception exception)
        {
            // The exception constructor fills every member with an empty default, so consumers
            // reading MTF values, Curve or Frequencies need no null checks.
            this.ModulationTransferFunction10 = new ParamBaseClass();
            this.ModulationTransferFunction50 = new ParamBaseClass();
            // Curve and Frequencies are empty on failure, never null.
            this.Curve = new List<double>();
            this.Frequencies = new List<double>();
            this.IsValid = false;
            this.ValidationMessages = new List<string>
                                      {
                                          exception.Message
                                      };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModulationTransferFunctionResult"/> class.
        /// </summary>
        /// <param name="modulationTransferFunction10">The modulation transfer function10.</param>
        /// <param name="modulationTransferFunction50">The modulation transfer function50.</param>
        /// <param name="curve">The curve.</param>
        /// <param name="frequencies">The frequencies.</param>
        /// <param name="validationMessages">The validation messages.</param>
        /// <exception cref="ArgumentNullException">
        /// Will be thrown if any of the quality params, <paramref name="curve"/> or <paramref name="frequencies"/> is <c>null</c>.
        /// </exception>
        public ModulationTransferFunctionResult(
            ParamBaseClass modulationTransferFunction10,
            ParamBaseClass modulationTransferFunction50,
            List<double> curve,
            List<double> frequencies,
            IEnumerable<string> validationMessages = null)
        {
            // All four inputs are required, so a valid result always carries both MTF parameters
            // and both lists.
            this.ModulationTransferFunction10 = modulationTransferFunction10 ?? throw new ArgumentNullException(nameof(modulationTransferFunction10));
            this.ModulationTransferFunction50 = modulationTransferFunction50 ?? throw new ArgumentNullException(nameof(modulationTransferFunction50));
            // The lists are stored by reference, so later changes by the caller show through Curve
            // and Frequencies.
            this.Curve = curve ?? throw new ArgumentNullException(nameof(curve));
            this.Frequencies = frequencies ?? throw new ArgumentNullException(nameof(frequencies));
            // Any message makes the result invalid, while null or empty leaves it valid.
            this.IsValid = !(validationMessages?.Count() > 0);
            this.ValidationMessages = validationMessages ?? Enumerable.Empty<string>();
        }

        /// <summary>
        /// Gets the modulation transfer function10.
        /// </summary>
        /// <value>
        /// The modulation transfer function10.
        /// </value>
        public ParamBaseClass ModulationTransferFunction10 { get; }

        /// <summary>
        /// Gets the modulation transfer function50.
        /// </summary>
        /// <value>
        /// The modulation transfer function50.
        /// </value>
        public ParamBaseClass ModulationTransferFunction50 { get; }

        /// <summary>
        /// Gets the curve.
        /// </summary>
        /// <value>
        /// The curve.
        /// </value>
        public List<double> Curve { get; }

        /// <summary>
        /// Gets the frequencies.
        /// </summary>
        /// <value>
        /// The frequencies.
        /// </value>
        public List<double> Frequencies { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsValid { get; }

        /// <summary>
        /// Gets the validation messages.
        /// </summary>
        /// <value>
        /// The validation messages.
        /// </value>
        public IEnumerable<string> ValidationMessages { get; }
    }
}
