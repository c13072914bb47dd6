/*
 * Runs one exposure through the evaluation. A sagittal slice is taken from the volume, and regions
 * of interest are optimized on it. The contrast scale and noise, mean reference material and
 * modulation transfer function steps then measure those regions on the sagittal slice. Each step
 * can be injected; any left null is created from the volume size. The step results are bundled
 * into Fda21Cfr1020StepsResult, and the order matters because every measurement depends on the
 * detected regions.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DPEvaluation.Fda21Cfr1020.Configuration;
using Evvovik.DPEvaluation.Fda21Cfr1020.Steps.ContrastScaleAndNoise;
using Evvovik.DPEvaluation.Fda21Cfr1020.Steps.MeanReferenceMaterial;
using Evvovik.DPEvaluation.Fda21Cfr1020.Steps.RoiDetection;
using Evvovik.DPEvaluation.PhantomEvvovik.Steps.ModulationTransferFunction;
using Evvovik.DPEvaluation.PhantomEvvovik.Steps.SagittalSlicing;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Steps
{
	[ExcludeFromCodeCoverage]
	public sealed class Fda21Cfr1020Steps : I21CFR1020Steps
	{
		public Fda21Cfr1020Steps(VolumeSize volumeSize,
			[CanBeNull] IContrastScaleAndNoiseStep contrastScaleAndNoiseStep = null,
			[CanBeNull] IMeanReferenceMaterialStep meanReferenceMaterialStep = null,
			[CanBeNull] IModulationTransferFunctionStep modulationTransferFunctionStep = null,
			[CanBeNull] IRoiDetectionStep roiDetectionStep = null, [CanBeNull] ISagittalSlicingStep sagittalSlicingStep = null)
		{
			ContrastScaleAndNoiseStep = contrastScaleAndNoiseStep ?? new ContrastScaleAndNoiseStep(volumeSize);
			MeanReferenceMaterialStep = meanReferenceMaterialStep ?? new MeanReferenceMaterialStep(volumeSize);
			ModulationTransferFunctionStep = modulationTransferFunctionStep ?? new ModulationTransferFunction.ModulationTransferFunctionStep(volumeSize);
			RoiDetectionStep = roiDetectionStep ?? new RoiDetectionStep();
			SagittalSlicingStep = sagittalSlicingStep ?? new SagittalSlicingStep();
		}

		private IContrastScaleAndNoiseStep ContrastScaleAndNoiseStep { get; }
		private IMeanReferenceMaterialStep MeanReferenceMaterialStep { get; }

		private IModulationTransferFunctionStep ModulationTransferFunctionStep { get; }

		private IRoiDetectionStep RoiDetectionStep { get; }

		private ISagittalSlicingStep SagittalSlicingStep { get; }

		public Fda21Cfr1020StepsResult Execute(
			IStepsExposureData exposureData,
			IStepsSettings settings)
		{
			// The slice position comes from settings, and every later step reads this slice or a
			// VolumeSlice built from it.
			var sagittalResult =
				SagittalSlicingStep.ComputeSagittalSlice<ushort>(exposureData.Volume, settings.SagittalSlicePosition);

			var current = new VolumeSlice<float>(sagittalResult.SagittalSlice);
			// When rendering is on, detection gets current, so the regions are drawn into that
			// object rather than into the slice object handed to the measurement steps below.
			var roiResult = RoiDetectionStep.DetectRegionsOfInterest(settings.RenderRegionsOfInterest ? current : sagittalResult.SagittalSlice, exposureData.VolumeSize, settings.MinVariationThreshold, settings.MinGVOffset, settings.RenderRegionsOfInterest);

			// roiResult.IsValid is not consulted here, so a failed detection passes its empty
			// default regions on to the measurement steps. The contrast steps use the two contrast
			// regions, and the MTF step uses the MTF10 region.
			var contrastScaleAndNoiseResult =
				ContrastScaleAndNoiseStep.ComputeContrastScaleAndNoise(sagittalResult.SagittalSlice,
					roiResult.ContrastScale, settings.ContrastAttenuationFactors);

			var meanReferenceMaterialResult =
				MeanReferenceMaterialStep.ComputeMeanReferenceMaterial(sagittalResult.SagittalSlice,
					roiResult.ContrastScale);

			var modulationTransferFunction =
				ModulationTransferFunctionStep.ComputeModulationTransferFunction(sagittalResult.SagittalSlice,
					roiResult.ModulationTransferFunction10);

			// With rendering on, the returned slice is current, which carries the drawn regions;
			// otherwise it is the sliced result unchanged.
			var slicesResult = settings.RenderRegionsOfInterest
				? new SagittalSlicingResult(current)
				: sagittalResult;
			return new Fda21Cfr1020StepsResult(contrastScaleAndNoiseResult, meanReferenceMaterialResult,
				modulationTransferFunction, roiResult, slicesResult);
		}
	}
	
	/// <summary>
	/// The constructor throws on a null contrast, mean material or MTF result. The regions are a
	/// struct and need no check, and slices is stored as given.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public sealed class Fda21Cfr1020StepsResult
	{
		public Fda21Cfr1020StepsResult([NotNull] ContrastScaleAndNoiseResult contrastScaleAndNoise,
			[NotNull] MeanReferenceMaterialResult meanReferenceMaterial,
			[NotNull] ModulationTransferFunctionResult modulationTransferFunction,
			RoiDetectionResult regionsOfInterest,
			[NotNull] SagittalSlicingResult slices)
		{
			ContrastScaleAndNoise = contrastScaleAndNoise ?? throw new ArgumentNullException(nameof(contrastScaleAndNoise));
			MeanReferenceMaterial = meanReferenceMaterial ??
			                        throw new ArgumentNullException(nameof(meanReferenceMaterial));
			ModulationTransferFunction = modulationTransferFunction ??
			                             throw new ArgumentNullException(nameof(modulationTransferFunction));
			RegionsOfInterest = regionsOfInterest;
			Slices = slices;
		}

		public ContrastScaleAndNoiseResult ContrastScaleAndNoise { get; }
		public MeanReferenceMaterialResult MeanReferenceMaterial { get; }
		public ModulationTransferFunctionResult ModulationTransferFunction { get; }
		public RoiDetectionResult RegionsOfInterest { get; }
		public SagittalSlicingResult Slices { get; }
	}
}
