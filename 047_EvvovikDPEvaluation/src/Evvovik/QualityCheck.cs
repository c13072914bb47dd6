/*
 * Runs the quality check for one exposure and returns an Evvovik3DEvalResult. It fetches step
 * settings for the volume size, executes the steps and builds serialized inspection images from
 * the resulting slices. It then logs the outcome and packs everything into the result. Each
 * collaborator can be passed to the constructor, and any left null gets a default instance. The
 * step result feeds both the inspection images and the final result, so the steps must run first.
 */
using System;

using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Shared.IO;
using Evvovik.DPEvaluation.Evvovik.Configuration;
using Evvovik.DPEvaluation.Evvovik.InspectionImages;
using Evvovik.DPEvaluation.Evvovik.Steps;
using Evvovik.DPEvaluation.Evvovik.Summary;
using Evvovik.Phobos.Common.DefinitionTypes;
using Evvovik.Phobos.Common.Results;

namespace Evvovik.DPEvaluation.Evvovik
{
    public sealed class QualityCheck
    {
        /// <summary>
        /// volumeSize is used only to build the default steps object; when evvovikSteps is
        /// supplied, it has no effect.
        /// </summary>
        public QualityCheck(
            VolumeSize volumeSize,
            IConfigurationProvider configurationProvider = null,
            IInspectionImageProvider inspectionImageProvider = null,
            IEvvovikSteps evvovikSteps = null,
            IQualityCheckSummary summary = null)
        {
            Configuration = configurationProvider ?? new ConfigurationProvider();
            InspectionImage = inspectionImageProvider ?? new InspectionImageProvider();
            EvvovikSteps = evvovikSteps ?? new EvvovikSteps(volumeSize);
            Summary = summary ?? new QualityCheckCheckSummary();
        }

        private IConfigurationProvider Configuration { get; }

        private IInspectionImageProvider InspectionImage { get; }

        private IEvvovikSteps EvvovikSteps { get; }

        private IQualityCheckSummary Summary { get; }

        public Evvovik3DEvalResult CalculateQualityCheck<T>(ExposureData<T> exposureData)
            where T : struct, IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            if (exposureData == null)
            {
                throw new ArgumentNullException(nameof(exposureData));
            }

            // Settings are looked up by the exposure's own VolumeSize, which can differ from the
            // size given to the constructor.
            var evvovikStepsSettings = Configuration.GetEvvovikStepsSettingsFor(exposureData.VolumeSize);
            var evvovikStepsResult = EvvovikSteps.Execute(exposureData, evvovikStepsSettings);

            var inspectionImageSettings = Configuration.GetInspectionImageSettings(exposureData.VolumeSize);
            // Needs the slices produced by Execute, so this call must come after it; the
            // serialized images are carried into the result.
            var inspectionsImages = InspectionImage.CreateSerializedInspectionImages<T>(
                exposureData,
                evvovikStepsResult.Slices,
                inspectionImageSettings);

            // Quality parameters are logged before the per-step pass/fail summary.
            Summary.LogQualityParameters(evvovikStepsResult);
            Summary.LogStepsSummary(evvovikStepsResult);

            // Most values come from the step result, with three exceptions. The projection image
            // index falls back to -1 when the exposure has no projection image. The coronal and
            // axial slice positions come from the inspection image settings rather than the step
            // settings.
            return new Evvovik3DEvalResult(
                evvovikStepsResult.ModulationTransferFunction.ModulationTransferFunction10,
                evvovikStepsResult.ModulationTransferFunction.ModulationTransferFunction50,
                evvovikStepsResult.ModulationTransferFunction.Curve,
                evvovikStepsResult.ModulationTransferFunction.Frequencies,
                inspectionsImages,
                evvovikStepsResult.RegionsOfInterest.ModulationTransferFunction10,
                evvovikStepsResult.Intensity.ProjectionImage,
                evvovikStepsResult.Contrast.Contrast,
                evvovikStepsResult.SignalToNoiseRatio.SignalToNoiseRatio,
                evvovikStepsResult.RegionsOfInterest.ProjectionImage,
                evvovikStepsResult.RegionsOfInterest.Contrast.Pa6,
                evvovikStepsResult.RegionsOfInterest.Contrast.Pom,
                evvovikStepsResult.RegionsOfInterest.SignalToNoiseRatio,
                exposureData.ProjectionImage?.Index ?? -1,
                evvovikStepsSettings.SagittalSlicePosition,
                inspectionImageSettings.CoronalSlicePosition,
                inspectionImageSettings.AxialSlicePosition);
        }
    }
}
