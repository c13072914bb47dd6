/*
 * Runs the constancy evaluation of one exposure with the parameters of an earlier acceptance
 * check. Settings and inspection slice positions are chosen by volume size, and the constancy
 * steps run with the earlier parameters. Inspection images are rendered from the axial slices
 * those steps produced, and the results are logged and returned. Unlike the acceptance flow, the
 * returned result carries no acceptance indicator, dose or length values.
 */
using System;
using Evvovik.DPEvaluation.DIN6868.Configuration;
using Evvovik.DPEvaluation.DIN6868.InspectionImages;
using Evvovik.DPEvaluation.DIN6868.Steps;
using Evvovik.DPEvaluation.DIN6868.Summary;
using Evvovik.DPEvaluation.PhantomDIN;
using Evvovik.Phobos.Common.Results;

namespace Evvovik.DPEvaluation.DIN6868
{
    public sealed class ConstancyCheck
    {
        /// <summary>
        /// Each null argument is replaced by its default implementation.
        /// </summary>
        public ConstancyCheck(
            IInspectionImageProvider inspectionImageProvider = null,
            IConstancySteps din6868Steps = null,
            IConstancyCheckSummary summary = null,
            IConfigurationProvider configurationProvider = null)
        {
            Configuration = configurationProvider ?? new ConfigurationProvider();
            DIN6868Steps = din6868Steps ?? new ConstancySteps();
            Summary = summary ?? new ConstancyCheckSummary();
            InspectionImage = inspectionImageProvider ?? new InspectionImageProvider();
        }

        private IConfigurationProvider Configuration { get; }
        private IConstancySteps DIN6868Steps { get; }
        private IConstancyCheckSummary Summary { get; }
        private IInspectionImageProvider InspectionImage { get; }

        /// <summary>
        /// previousCheckResult is handed to the steps without a null check here, so whether null is
        /// accepted depends on the steps implementation; exposureData must not be null.
        /// </summary>
        public DIN3DEvalResult CalculateConstancyCheck<T>(
            ExposureData<T> exposureData,
            AcceptanceStepsParam previousCheckResult)
            where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            if (exposureData == null) { throw new ArgumentNullException(nameof(exposureData)); }
            
            var settings = Configuration.GetDin6868StepsSettingsFor(exposureData.VolumeSize);
            // The steps receive the earlier acceptance parameters together with the volume-size
            // settings.
            var result = DIN6868Steps.Execute(exposureData, previousCheckResult, settings);
            var slicePositions = Configuration.GetInspectionSlicePositions(exposureData.VolumeSize);
            // Runs after the steps because the first three tiles come from result.AxialSlices.
            var imageOutput = InspectionImage.CreateSerializedInspectionImages(exposureData, result.AxialSlices, slicePositions);
            
            Summary.LogQualityParameters(result);
            Summary.LogStepsSummary(result);
            
            // The projection index falls back to -1 when no projection image is present. Curve and
            // Frequencies arrive as null unless the steps return them as List<double>, because the
            // as cast has no fallback here.
            return new DIN3DEvalResult(
                exposureData.ProjectionImage?.Index ?? -1,
                result.ContrastToNoiseRatio.ContrastToNoiseRatio,
                result.DetectedRois.ContrastToNoiseRatio.LowerBound,
                result.DetectedRois.ContrastToNoiseRatio.UpperBound,
                result.Homogeneity.Homogeneity,
                result.DetectedRois.Homogeneity.Center,
                result.DetectedRois.Homogeneity.Lower,
                result.DetectedRois.Homogeneity.Left,
                result.DetectedRois.Homogeneity.Right,
                result.DetectedRois.Homogeneity.Upper,
                result.ModulationTransferFunction.Curve as System.Collections.Generic.List<double>,
                result.ModulationTransferFunction.Frequencies as System.Collections.Generic.List<double>,
                result.ModulationTransferFunction.ModulationTransferFunction10,
                result.ModulationTransferFunction.ModulationTransferFunction50,
                result.ModulationTransferFunction.RegionOfInterest,
                settings.SlicePositions.AxialSlicePositionZ,
                settings.SlicePositions.HomogeneityAxialSlicePositionZ,
                result.DetectedRois.Kernel,
                imageOutput);
        }
    }
}
