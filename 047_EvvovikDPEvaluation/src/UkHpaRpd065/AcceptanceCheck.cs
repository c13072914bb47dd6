/*
 * Runs the UK acceptance evaluation for one exposure. It looks up step settings and inspection
 * slice positions for the exposure's volume size, executes the acceptance steps, and renders
 * serialized inspection images from the resulting axial and non-axial slices. It then logs a
 * summary and copies the step results into a UK3DEvalResult. All four collaborators are optional
 * constructor arguments that fall back to default implementations, so a caller can pass only a
 * volume size or replace any of them.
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
    public sealed class AcceptanceCheck
    {
        /// <summary>
        /// The volumeSize argument is used only to build the default AcceptanceSteps. Settings and
        /// slice positions are later looked up from exposureData.VolumeSize, so passing two
        /// different sizes yields steps built for one size and settings for the other.
        /// </summary>
        public AcceptanceCheck(
            VolumeSize volumeSize,
            IInspectionImageProvider inspectionImageProvider = null,
            IAcceptanceSteps ukSteps = null,
            IAcceptanceCheckSummary summary = null,
            IConfigurationProvider configurationProvider = null)
        {
            Configuration = configurationProvider ?? new ConfigurationProvider();
            UkSteps = ukSteps ?? new AcceptanceSteps(volumeSize);
            Summary = summary ?? new AcceptanceCheckSummary();
            InspectionImage = inspectionImageProvider ?? new InspectionImageProvider();
        }

        private IConfigurationProvider Configuration { get; }
        private IAcceptanceSteps UkSteps { get; }
        private IAcceptanceCheckSummary Summary { get; }
        private IInspectionImageProvider InspectionImage { get; }

        public UK3DEvalResult CalculateAcceptanceCheck<T>(ExposureData<T> exposureData)
            where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            if (exposureData == null)
            {
                throw new ArgumentNullException(nameof(exposureData));
            }

            // Settings are fetched before Execute because the steps take them as input.
            var settings = Configuration.GetUKStepsSettingsFor(exposureData.VolumeSize);
            var result = UkSteps.Execute(exposureData, settings);
            var inspectionSlicePositions = Configuration.GetInspectionSlicePositions(exposureData.VolumeSize);
            // The images are built from the slices that Execute produced, so this call must come
            // after the step run.
            var inspectionImage = InspectionImage.CreateSerializedInspectionImages(exposureData, result.AxialSlices,
                result.NonAxialSlices, inspectionSlicePositions);
            // Logging happens once images exist: first the quality parameters, then the per-step
            // pass/fail list.
            Summary.LogQualityParameters(result);
            Summary.LogStepsSummary(result);

            // Curve and Frequencies are passed through as they are when they already are
            // List<double>; otherwise they are copied into a new list. A null sequence makes the
            // List constructor throw ArgumentNullException.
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
