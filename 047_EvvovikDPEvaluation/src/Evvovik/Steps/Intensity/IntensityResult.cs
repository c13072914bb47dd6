namespace Evvovik.DPEvaluation.Evvovik.Steps.Intensity
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using global::Evvovik.DPEvaluation.Shared;
    using global::Evvovik.Phobos.Common;


    /// <summary>
    /// Contains the intensity step result.
    /// </summary>
    public sealed class IntensityResult : IValidatableResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IntensityResult"/> class.
        /// </summary>
        /// <param name="exception">The exception details causing an invalid result.</param>
        public IntensityResult(Exception exception)
        {
            // The exception constructor always yields an invalid result, and ProjectionImage is a
            // default parameter rather than null, so callers can read it without a null check.
            this.ProjectionImage = new ParamBaseClass();
            this.IsValid = false;
            // Only the exception message is kept. The exception object itself is not stored on the
            // result.
            this.ValidationMessages = new List<string>
                                      {
                                          exception.Message
                                      };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntensityResult"/> class.
        /// </summary>
        /// <param name="projectionImage">The projection image quality param.</param>
        /// <param name="validationMessages">The validation messages.</param>
        /// <exception cref="ArgumentNullException">
        /// Will be thrown if <paramref name="projectionImage"/> is <c>null</c>.
        /// </exception>
        public IntensityResult(ParamBaseClass projectionImage, IEnumerable<string> validationMessages = null)
        {
            this.ProjectionImage = projectionImage ?? throw new ArgumentNullException(nameof(projectionImage));
            // A null or empty message list means valid, and any message at all marks the result
            // invalid. Count() enumerates the passed sequence once here.
            this.IsValid = !(validationMessages?.Count() > 0);
            // Null becomes an empty sequence, so consumers can always enumerate
            // ValidationMessages.
            this.ValidationMessages = validationMessages ?? Enumerable.Empty<string>();
        }

        /// <summary>
        /// Gets the projection image intensity quality param.
        /// </summary>
        /// <value>
        /// The projection image quality param.
        /// </value>
        public ParamBaseClass ProjectionImage { get; }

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
