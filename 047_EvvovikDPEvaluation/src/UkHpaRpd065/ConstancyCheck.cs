/*
 * Runs the UK constancy evaluation for a new exposure together with an AcceptanceStepsParam from
 * an earlier run. It looks up settings for the exposure's volume size, executes the constancy
 * steps with that previous result, and builds serialized inspection images from the produced
 * slices. It then logs a summary and copies the step outputs into a UK3DEvalResult. Dependencies
 * are optional constructor arguments with default implementations, and the flow matches the
 * acceptance check apart from the extra previous-result input.
 */
using System;
using System.Collections.Generic;
using Evvovik.DPEvaluation.PhantomDIN;
using Evvovik.DPEvaluation.UkHpaRpd065.Configuration;
using Evvovik.DPEvaluation.UkHpaRpd065.InspectionImages;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps;
using Evvovik.DPEvaluation.UkHpaRpd065.Summary;
using Evvovik.Phobos.Common;
using Evvovik.Phobos.Common.DefinitionTypes;
using Evvovik.Phobos.Common.Results;

namespace Evvovik.DPEvaluation.UkHpaRpd065
{
    public sealed class ConstancyCheck
    {
        /// <summary>
        /// volumeSize feeds only the default ConstancySteps. Configuration lookups below use
        /// exposureData.VolumeSize instead, so both values need to describe the same volume.
        /// </summary>
        public ConstancyCheck(
            VolumeSize volumeSize,
            IInspectionImageProvider inspectionImageProvider = null,
            IConstancySteps ukSteps = null,
            IConstancyCheckSummary summary = null,
            IConfigurationProvider configurationProvider = null)
        {
            Configuration = configurationProvider ?? new ConfigurationProvider();
            UKSteps = ukSteps ?? new ConstancySteps(volumeSize);
            Summary = summary ?? new ConstancyCheckSummary();
            InspectionImage = inspectionImageProvider ?? new InspectionImageProvider();
        }

        private IConfigurationProvider Configuration { get; }
        private IConstancySteps UKSteps { get; }
        private IConstancyCheckSummary Summary { get; }
        private IInspectionImageProvider InspectionImage { get; }

        public UK3DEvalResult CalculateConstancyCheck<T>(ExposureData<T> exposureData, AcceptanceStepsParam previousResult)
            where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            // Both inputs are checked up front, so a missing one fails with an
            // ArgumentNullException naming it before any configuration lookup or step work runs.
            if (exposureData == null)
            {
                throw new ArgumentNullException(nameof(exposureData));
            }
            if (previousResult == null)
            {
                throw new ArgumentNullException(nameof(previousResult));
            }

            var settings = Configuration.GetUKStepsSettingsFor(exposureData.VolumeSize);
            // previousResult is handed to the steps along with the settings; how it is used is
            // decided inside the steps, not in this class.
            var result = UKSteps.Execute(exposureData, previousResult, settings);

            var inspectionSlicePositions = Configuration.GetInspectionSlicePositions(exposureData.VolumeSize);
            // The inspection images depend on the axial and non-axial slices from the step result,
            // so they can only be built after Execute returns.
            var inspectionImage =
                InspectionImage.CreateSerializedInspectionImages(exposureData, result.AxialSlices,
                    result.NonAxialSlices, inspectionSlicePositions);
                
            // Quality parameters are logged before the step summary, giving the same log order as
            // the acceptance check.
            this.Summary.LogQualityParameters(result);
            this.Summary.LogStepsSummary(result);

            // Curve and Frequencies are reused when they already are List<double> and are copied
            // into a new list otherwise. A null sequence makes the List constructor throw
            // ArgumentNullException.
            return new UK3DEvalResult(inspectionImage,
                result.ImageNoise.NoiseAboveCenter,
                result.ImageNoise.NoiseBelowCenter,
                result.ImageNoise.NoiseBottom,
                result.MaterialIntensities.Air,
                result.MaterialIntensities.PMMA,
                result.MaterialIntensities.PVC,
                result.Uniformity.UniformityAboveCenter,
                result.Uniformity.UniformityBelowCenter,
                result.Uniformity.UniformityBottom,
                result.Uniformity.RoiMean,
                result.LengthMeasurement.Spatial,
                result.LengthMeasurement_Sagittal.Spatial,
                result.LengthMeasurement_Coronal.Spatial,
                result.ContrastToNoiseRatio.ContrastToNoiseRatio,
                result.ModulationTransferFunction.Curve as List<double> ?? new List<double>(result.ModulationTransferFunction.Curve),
                result.ModulationTransferFunction.ModulationTransferFunction10,
                result.ModulationTransferFunction.ModulationTransferFunction50,
                result.ModulationTransferFunction.RegionOfInterest,
                result.ModulationTransferFunction.Frequencies is List<double> list ? list : new List<double>(result.ModulationTransferFunction.Frequencies));
        }
    }
}
