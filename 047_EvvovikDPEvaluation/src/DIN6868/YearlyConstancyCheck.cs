/*
 * Runs the yearly constancy evaluation and requires both the exposure and the earlier acceptance
 * parameters. It picks settings and inspection slice positions by volume size, runs the yearly
 * constancy steps, and renders inspection images from their axial slices. It writes no summary to
 * the log. Unlike ConstancyCheck, its result also carries dose constancy and iso center dose.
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
    public sealed class YearlyConstancyCheck
    {
        /// <summary>
        /// Each null argument falls back to its default implementation.
        /// </summary>
        public YearlyConstancyCheck(
            IInspectionImageProvider inspectionImageProvider = null,
            IYearlyConstancySteps din6868Steps = null,
            IConstancyCheckSummary summary = null,
            IConfigurationProvider configurationProvider = null)
        {
            Configuration = configurationProvider ?? new ConfigurationProvider();
            DIN6868Steps = din6868Steps ?? new YearlyConstancySteps();
            Summary = summary ?? new ConstancyCheckSummary();
            InspectionImage = inspectionImageProvider ?? new InspectionImageProvider();
        }

        private IConfigurationProvider Configuration { get; }
        private IYearlyConstancySteps DIN6868Steps { get; }
        private IConstancyCheckSummary Summary { get; }
        private IInspectionImageProvider InspectionImage { get; }

        public DIN3DEvalResult CalculateYearlyConstancyCheck<T>(
            ExposureData<T> exposureData,
            AcceptanceStepsParam previousCheckResult)
            where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            if (exposureData == null) { throw new ArgumentNullException(nameof(exposureData)); }
            // Both inputs are checked before any work, so nothing runs when either is missing.
            if (previousCheckResult == null) { throw new ArgumentNullException(nameof(previousCheckResult)); }
            
            var settings = Configuration.GetDin6868StepsSettingsFor(exposureData.VolumeSize);
            // The steps get the earlier parameters and the settings for this volume size.
            var result = DIN6868Steps.Execute(exposureData, previousCheckResult, settings);
            var slicePositions = Configuration.GetInspectionSlicePositions(exposureData.VolumeSize);
            var imageOutput = InspectionImage.CreateSerializedInspectionImages(exposureData, result.AxialSlices, slicePositions);
            
            // Requires the steps to fill DoseConstancy, whose value and iso center dose are read
            // directly. The projection index falls back to -1, and Curve and Frequencies are null
            // unless they already are List<double>.
            return new DIN3DEvalResult(
                exposureData.ProjectionImage?.Index ?? -1,
                result.ContrastToNoiseRatio.ContrastToNoiseRatio,
                result.DetectedRois.ContrastToNoiseRatio.LowerBound,
                result.DetectedRois.ContrastToNoiseRatio.UpperBound,
                result.DoseConstancy.DoseConstancy,
                result.Homogeneity.Homogeneity,
                result.DetectedRois.Homogeneity.Center,
                result.DetectedRois.Homogeneity.Lower,
                result.DetectedRois.Homogeneity.Left,
                result.DetectedRois.Homogeneity.Right,
                result.DetectedRois.Homogeneity.Upper,
                result.DoseConstancy.IsoCenterDose,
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
