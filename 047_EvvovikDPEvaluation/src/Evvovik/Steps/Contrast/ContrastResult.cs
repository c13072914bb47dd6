namespace Evvovik.DPEvaluation.Evvovik.Steps.Contrast
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using global::Evvovik.DPEvaluation.Shared;
    using global::Evvovik.Phobos.Common;


    /// <summary>
    /// Contains the contrast step result.
    /// </summary>
    public sealed class ContrastResult : IValidatableResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContrastResult"/> class.
        /// </summary>
        /// <param name="exception">The exception details, which lead to the invalid result.</param>
        public ContrastResult(Exception exception)
        {
            // The exception constructor always yields an invalid result with a non-null default
            // Contrast, and it keeps only the exception message.
            this.Contrast = new ParamBaseClass();
            this.IsValid = false;
            this.ValidationMessages = new List<string>
                                      {
                                          exception.Message
                                      };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContrastResult"/> class.
        /// </summary>
        /// <param name="contrast">The contrast quality param.</param>
        /// <param name="validationMessages">The validation messages.</param>
        /// <exception cref="ArgumentNullException">
        /// Will be thrown if <paramref name="contrast"/> is <c>null</c>.
        /// </exception>
        public ContrastResult(
            ParamBaseClass contrast,
            IEnumerable<string> validationMessages = null)
        {
            this.Contrast = contrast ?? throw new ArgumentNullException(nameof(contrast));
            // A null or empty message list means valid, and any message marks the result invalid.
            this.IsValid = !(validationMessages?.Count() > 0);
            // Null becomes an empty sequence, so ValidationMessages is never null.
            this.ValidationMessages = validationMessages ?? Enumerable.Empty<string>();
        }

        /// <summary>
        /// Gets the contrast quality param.
        /// </summary>
        /// <value>
        /// The contrast quality param.
        /// </value>
        public ParamBaseClass Contrast { get; }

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
