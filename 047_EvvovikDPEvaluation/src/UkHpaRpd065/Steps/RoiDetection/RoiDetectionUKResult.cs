/*
 * Holds detected regions of interest: material-intensity and noise ROIs taken from a
 * size-dependent set, optional sagittal and coronal kernel ROIs, and a validity flag with
 * messages. It implements IVolumeSizeDependantUKRois as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.RoiDetection
{
    public struct RoiDetectionUKResult : IVolumeSizeDependantUKRois, IValidatableResult
    {
        /// <summary>
        /// Error variant with empty ROIs and null kernels. Being a struct,
        /// default(RoiDetectionUKResult) also exists, with IsValid false and every member null.
        /// </summary>
        public RoiDetectionUKResult(Exception exception)
        {
            MaterialIntensity = new RegionOfInterestMaterialIntensity(new RoiBaseClass(), new RoiBaseClass(),
                new RoiBaseClass());
            KernelSagittal = null;
            KernelCoronal = null;
            Noise = new RoiBaseClass();

            IsValid = false;
            ValidationMessages = new List<string> {exception.Message};
        }

        /// <summary>
        /// Copies references rather than ROIs, so later changes to detectedRois' objects show here.
        /// A null detectedRois throws NullReferenceException. The kernel ROIs may be null.
        /// </summary>
        public RoiDetectionUKResult(RoiBaseClass kernelSagittal, RoiBaseClass kernelCoronal,
            IVolumeSizeDependantUKRois detectedRois, IEnumerable<string> validationMessages = null)
        {
            MaterialIntensity = detectedRois.MaterialIntensity;
            KernelSagittal = kernelSagittal;
            KernelCoronal = kernelCoronal;
            Noise = detectedRois.Noise;

            // Null or empty messages mean valid; any message means invalid.
            IsValid = !(validationMessages?.Count() > 0);
            ValidationMessages = validationMessages ?? Enumerable.Empty<string>();
        }

        public RegionOfInterestMaterialIntensity MaterialIntensity { get; }

        public RoiBaseClass KernelSagittal { get; }
        public RoiBaseClass KernelCoronal { get; }

        public RoiBaseClass Noise { get; }

        public bool IsValid { get; }
        public IEnumerable<string> ValidationMessages { get; }
    }
}
