using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DPEvaluation.Common;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.RoiDetection
{
    /// <summary>
    /// The result of the detection of regions of interest.
    /// </summary>
    public struct RoiDetectionResult : IVolumeSizeDependantRois, IValidatableResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RoiDetectionResult"/> struct.
        /// </summary>
        /// <param name="exception">The exception.</param>
        public RoiDetectionResult(Exception exception)
        {
            // Empty placeholder ROIs keep every region property non-null in the error result; only
            // Kernel is left null.
            ContrastToNoiseRatio = new RegionOfInterestBounds(
                new RoiBaseClass(),
                new RoiBaseClass());
            Homogeneity = new RegionOfInterestLayout(
                new RoiBaseClass(),
                new RoiBaseClass(),
                new RoiBaseClass(),
                new RoiBaseClass(),
                new RoiBaseClass());
            ModulationTransferFunction = new RegionOfInterestBounds(
                new RoiBaseClass(),
                new RoiBaseClass());
            Kernel = null;
            IsValid = false;

            // The exception message becomes the only validation message.
            ValidationMessages = new List<string>(new[]
                {
                    exception.Message
                });
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RoiDetectionResult"/> struct.
        /// </summary>
        /// <param name="kernel">The kernel.</param>
        /// <param name="detectedRois">The detected rois.</param>
        /// <param name="validationMessages">The validation messages.</param>
        public RoiDetectionResult(
            RoiBaseClass kernel,
            IVolumeSizeDependantRois detectedRois,
            IEnumerable<string> validationMessages = null)
        {
            // The regions are taken as given; a null detectedRois throws a NullReferenceException
            // here.
            ContrastToNoiseRatio = detectedRois.ContrastToNoiseRatio;
            Homogeneity = detectedRois.Homogeneity;
            ModulationTransferFunction = detectedRois.ModulationTransferFunction;

            // Kernel may be null, as when detection found no kernel and defaults are returned;
            // callers must check it before use.
            Kernel = kernel;
            // The result is valid only when there are no validation messages; a null or empty
            // sequence both count as valid.
            IsValid = !(validationMessages != null && validationMessages.Count() > 0);
            ValidationMessages = validationMessages ?? Enumerable.Empty<string>();
        }

        /// <summary>
        /// Gets the contrast to noise ratio phantoms.
        /// </summary>
        /// <value>
        /// The contrast to noise ratio.
        /// </value>
        public RegionOfInterestBounds ContrastToNoiseRatio { get; }

        /// <summary>
        /// Gets the homogeneity phantoms.
        /// </summary>
        /// <value>
        /// The homogenity.
        /// </value>
        public RegionOfInterestLayout Homogeneity { get; }

        /// <summary>
        /// Gets the two ROIs of the modulation transfer phantoms.
        /// </summary>
        /// <value>
        /// The modulation transfer function.
        /// </value>
        public RegionOfInterestBounds ModulationTransferFunction { get; }

        /// <summary>
        /// Gets the DIN kernel which contains all phantoms and dot kernels.
        /// </summary>
        /// <value>
        /// The kernel.
        /// </value>
        public RoiBaseClass Kernel { get; }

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
