/*
 * Finds the contrast and MTF regions on a sagittal slice. It loads the defaults for the volume
 * size and has the native wrapper optimize them against the slice, using the variation threshold,
 * minGVOffset and the threshold region. It can optionally draw the optimized regions into the
 * slice. Each region is logged before and after optimization so that shifts can be compared. Any
 * exception, including an unsupported volume size from the defaults factory, is logged and
 * returned as an invalid result rather than thrown.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Interop;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.Fda21Cfr1020.Steps.RoiDetection.Defaults;
using Evvovik.Phobos.Common;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Steps.RoiDetection
{
	[ExcludeFromCodeCoverage]
	public sealed class RoiDetectionStep : IRoiDetectionStep
	{

		public RoiDetectionStep([CanBeNull] IRoiDefaultsFactory defaultsFactory = null, [CanBeNull] ILoggingService<RoiDetectionStep> log = null,
			[CanBeNull] I21Cfr1020Wrapper nativeWrapper = null)
		{
			Log = log ?? new LoggingService<RoiDetectionStep>();
			NativeWrapper = nativeWrapper ?? new Fda21Cfr1020Wrapper();
			RegionOfInterestDefaults = defaultsFactory ?? new RoiDefaultsFactory();
		}

		private ILoggingService<RoiDetectionStep> Log { get; }
		private I21Cfr1020Wrapper NativeWrapper { get; }
		private IRoiDefaultsFactory RegionOfInterestDefaults { get; }

		public RoiDetectionResult DetectRegionsOfInterest(
			IVolumeSlice<float> sagittalSlice, VolumeSize volumeSize, double minVariationThreshold, double minGVOffset, bool renderRegionsOfInterest)
		{
			void LogRoi(string name, string time, RoiBaseClass roi)
			{
				Log.Info($"{name} Roi {time} optimization: {roi.XPosMM}, {roi.YPosMM}, {roi.WidthMM}, {roi.HeightMM}");
			}

			try
			{
				Log.Info("Optimize ROIs");

				// The slice size is passed in pixels, and together with the pixel size it
				// determines the threshold region that the defaults compute.
				var roiForVolumeSize = RegionOfInterestDefaults.LoadDefaultsFor(volumeSize, new ImageSize(sagittalSlice.Width, sagittalSlice.Height), sagittalSlice.PixelSize);
				LogRoi("MTF10", "before", roiForVolumeSize.ModulationTransferFunction10);
				LogRoi("Pa6  ", "before", roiForVolumeSize.ContrastScale.Pa6);
				LogRoi("Pom  ", "before", roiForVolumeSize.ContrastScale.Pom);

				// The fourth region is an empty RoiBaseClass, and only Pa6, Pom and Mtf are read
				// back from the optimized set.
				var rois = new RegionsOfInterest(
					roiForVolumeSize.ContrastScale.Pa6,
					roiForVolumeSize.ContrastScale.Pom,
					roiForVolumeSize.ModulationTransferFunction10,
					new RoiBaseClass()
				);

				// Both thresholds are narrowed from double to float for the wrapper.
				var optimizedRois = NativeWrapper.OptimizeROIs(sagittalSlice, (float) minVariationThreshold, (float) minGVOffset, rois, roiForVolumeSize.ThresholdCalculation);
				LogRoi("Pa6  ", "after", optimizedRois.Pa6);
				LogRoi("Pom  ", "after", optimizedRois.Pom);
				LogRoi("MTF10", "after", optimizedRois.Mtf);

				// Drawing writes into sagittalSlice itself. Fda21Cfr1020Steps passes its current
				// slice here when rendering is on and returns that slice as the rendered image.
				if (renderRegionsOfInterest)
				{
					Log.Info("ROIs are rendered to image.");
					NativeWrapper.RenderROIToImage(sagittalSlice, optimizedRois.Pom);
					NativeWrapper.RenderROIToImage(sagittalSlice, optimizedRois.Pa6);
					NativeWrapper.RenderROIToImage(sagittalSlice, optimizedRois.Mtf);
				}

				// No messages are given, so this result reports IsValid true whatever the
				// optimization produced.
				return new RoiDetectionResult(optimizedRois.Pa6, optimizedRois.Pom, optimizedRois.Mtf);
			}
			catch (Exception e)
			{
				Log.Error(e, "Unexpected exception detecting the regions of interest: " + e.Message);
				return new RoiDetectionResult(e);
			}
		}
	}
}
