namespace Evvovik.DPEvaluation.PhantomEvvovik.Steps.SagittalSlicing
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using global::Evvovik.DataProcessing.Base.DataTypes;
    using global::Evvovik.DataProcessing.Base.Interfaces;
    using global::Evvovik.DPEvaluation.Shared;


    /// <summary>
    /// Contains the sagittal slicing result.
    /// </summary>
    public struct SagittalSlicingResult : IValidatableResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SagittalSlicingResult"/> struct.
        /// </summary>
        /// <param name="exception">The exception that lead to an invalid result.</param>
        public SagittalSlicingResult(Exception exception)
        {
            // A 0x0 slice keeps SagittalSlice non-null on failure. As a struct,
            // default(SagittalSlicingResult) still has a null slice, null messages and IsValid
            // false.
            this.SagittalSlice = new VolumeSlice<float>(0, 0);
            this.IsValid = false;
            this.ValidationMessages = new List<string>
                                      {
                                          exception.Message
                                      };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SagittalSlicingResult"/> struct.
        /// </summary>
        /// <param name="sagittalSlice">The sagittal slice.</param>
        /// <param name="validationMessages">The validation messages.</param>
        /// <exception cref="ArgumentNullException">Will be thrown if <paramref name="sagittalSlice"/> is <c>null</c>.</exception>
        public SagittalSlicingResult(
            IVolumeSlice<float> sagittalSlice,
            IEnumerable<string> validationMessages = null)
        {
            // Null is rejected here, so an instance built with this constructor always holds a
            // slice.
            this.SagittalSlice = sagittalSlice ?? throw new ArgumentNullException(nameof(sagittalSlice));
            // Any message makes the result invalid, while a null or empty list leaves it valid.
            this.IsValid = !(validationMessages?.Count() > 0);
            this.ValidationMessages = validationMessages ?? Enumerable.Empty<string>();
        }

        /// <summary>
        /// Gets the sagittal slice.
        /// </summary>
        /// <value>
        /// The sagittal slice.
        /// </value>
        public IVolumeSlice<float> SagittalSlice { get; }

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
