/*
 * Runs the acceptance evaluation of one exposure. It looks up step settings and inspection slice
 * positions for the exposure's volume size and executes the acceptance steps. It then renders
 * inspection images from the axial slices those steps produced, logs the outcome, and packs
 * everything into one result object. The settings fetched first are used by the steps and also
 * supply the axial slice positions copied into the result.
 */
using System;
using System.Collections.Generic;
using Evvovik.DPEvaluation.DIN6868.Configuration;
using Evvovik.DPEvaluation.DIN6868.InspectionImages;
using Evvovik.DPEvaluation.DIN6868.Steps;
using Evvovik.DPEvaluation.DIN6868.Summary;
using Evvovik.DPEvaluation.PhantomDIN;
using Evvovik.Phobos.Common.Results;

namespace Evvovik.DPEvaluation.DIN6868
{
    public sealed class AcceptanceCheck
    {
        /// <summary>
        /// Every argument is optional; a null one is replaced with the concrete default class, so
        /// callers can swap in any subset of the four collaborators.
        /// </summary>
        public AcceptanceCheck(
            IInspectionImageProvider inspectionImageProvider = null,
            IAcceptanceSteps din6868Steps = null,
            IAcceptanceCheckSummary summary = null,
            IConfigurationProvider configurationProvider = null)
        {
            Configuration = configurationProvider ?? new ConfigurationProvider();
            DIN6868Steps = din6868Steps ?? new AcceptanceSteps();
            Summary = summary ?? new AcceptanceCheckSummary();
            InspectionImage = inspectionImageProvider ?? new InspectionImageProvider();
        }

        private IConfigurationProvider Configuration { get; }
        private IAcceptanceSteps DIN6868Steps { get; }
        private IAcceptanceCheckSummary Summary { get; }
        private IInspectionImageProvider InspectionImage { get; }

        public DIN3DEvalResult CalculateAcceptanceCheck<T>(ExposureData<T> exposureData)
            where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            if (exposureData == null) { throw new ArgumentNullException(nameof(exposureData)); }
            
            // Settings depend only on the volume size; the same object later supplies the axial
            // slice positions written into the result.
            var settings = Configuration.GetDin6868StepsSettingsFor(exposureData.VolumeSize);
            var result = DIN6868Steps.Execute(exposureData, settings);
            var slicePositions = Configuration.GetInspectionSlicePositions(exposureData.VolumeSize);
            // Must follow Execute, since the image tiles include the axial slices the steps
            // produced.
            var imageOutput = InspectionImage.CreateSerializedInspectionImages(exposureData, result.AxialSlices, slicePositions);
            
            Summary.LogQualityParameters(result);
            Summary.LogStepsSummary(result);
            
            // Without a projection image the index is reported as -1. Frequencies and Curve are
            // passed on as the same List<double> when they already are one; otherwise their values
            // are copied into a new list.
            return new DIN3DEvalResult(
                result.AcceptanceIndicator.QualityIndicator,
                exposureData.ProjectionImage?.Index ?? -1,
                result.ContrastToNoiseRatio.ContrastToNoiseRatio,
                result.DetectedRois.ContrastToNoiseRatio.LowerBound,
                result.DetectedRois.ContrastToNoiseRatio.UpperBound,
                result.DoseReproducibility.DoseReproducibility,
                result.ModulationTransferFunction.Frequencies as List<double> ?? new List<double>(result.ModulationTransferFunction.Frequencies),
                result.Homogeneity.Homogeneity,
                result.DetectedRois.Homogeneity.Center,
                result.DetectedRois.Homogeneity.Lower,
                result.DetectedRois.Homogeneity.Left,
                result.DetectedRois.Homogeneity.Right,
                result.DetectedRois.Homogeneity.Upper,
                result.DoseReproducibility.IsoCenterDose,
                result.ModulationTransferFunction.Curve as List<double> ?? new List<double>(result.ModulationTransferFunction.Curve),
                result.ModulationTransferFunction.ModulationTransferFunction10,
                result.ModulationTransferFunction.ModulationTransferFunction50,
                result.ModulationTransferFunction.RegionOfInterest,
                settings.SlicePositions.AxialSlicePositionZ,
                settings.SlicePositions.HomogeneityAxialSlicePositionZ,
                result.LengthMeasurement.Spatial,
                result.DetectedRois.Kernel,
                imageOutput);
        }
    }
}
