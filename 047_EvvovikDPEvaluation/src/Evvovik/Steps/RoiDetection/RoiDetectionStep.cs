/*
 * Places the measurement regions on a sagittal slice. It loads the default regions for the volume
 * size and hands four of them, with two thresholds and a threshold-calculation band, to the native
 * optimiser. It can also draw the optimised regions into the slice. It returns them together with
 * the unoptimised projection-image region. If anything inside the try fails, the defaults are
 * returned instead, so the later steps still get regions to measure in.
 */
using System;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Interop;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.Shared.Extensions;
using Evvovik.DPEvaluation.Evvovik.Steps.RoiDetection.Defaults;
using Evvovik.Phobos.Common;
using Evvovik.Phobos.Common.DefinitionTypes;


namespace Evvovik.DPEvaluation.Evvovik.Steps.RoiDetection
{
    public sealed class RoiDetectionStep : IRoiDetectionStep
    {
        public RoiDetectionStep
        (
            IRoiDefaultsFactory? defaultsFactory = null, 
            ILoggingService<RoiDetectionStep>? log = null,
            IEvvovikWrapper? nativeWrapper = null
        )
        {
            Log = log ?? new LoggingService<RoiDetectionStep>();
            NativeWrapper = nativeWrapper ?? new EvvovikWrapper();
            RegionOfInterestDefaults = defaultsFactory ?? new RoiDefaultsFactory();
        }

        private ILoggingService<RoiDetectionStep> Log { get; }

        private IEvvovikWrapper NativeWrapper { get; }

        private IRoiDefaultsFactory RegionOfInterestDefaults { get; }


        public RoiDetectionResult DetectRegionsOfInterest(IVolumeSlice<float> sagittalSlice, 
                                                          VolumeSize volumeSize,
                                                          double minVariationThreshold,
                                                          double minGVOffset,
                                                          bool renderRegionsOfInterest)
        {
            // Logs one region as position and size in millimetres, tagged before or after
            // optimisation.
            void LogRoi(string name, string time, RoiBaseClass roi)
            {
                Log.Info($"{name} Roi {time} optimization: {roi.XPosMM}, {roi.YPosMM}, {roi.WidthMM}, {roi.HeightMM}");
            }

            try
            {
                Log.Info("Optimize ROIs");

                // The slice's width and height in pixels, plus its pixel size, let the defaults
                // scale the threshold band to this slice.
                var defaults = RegionOfInterestDefaults.LoadDefaultsFor(volumeSize, new ImageSize(sagittalSlice.Width, sagittalSlice.Height), sagittalSlice.PixelSize);

                LogRoi("pa6  ", "before", defaults.Contrast.Pa6);
                LogRoi("pom  ", "before", defaults.Contrast.Pom);
                LogRoi("MTF10", "before", defaults.ModulationTransferFunction10);
                LogRoi("SNR  ", "before", defaults.SignalToNoiseRatio);

                // The projection-image region takes no part in the optimisation and is used as
                // loaded.
                var initialRegions = new RegionsOfInterest(defaults.Contrast.Pa6, defaults.Contrast.Pom, defaults.ModulationTransferFunction10, defaults.SignalToNoiseRatio);

                // Both thresholds are narrowed from double to float for the native call.
                var optimizedRoi = NativeWrapper.OptimizeROIs(
                    sagittalSlice, (float)minVariationThreshold, (float)minGVOffset, initialRegions, defaults.ThresholdCalculation 
                );
                LogRoi("pa6  ", "after", optimizedRoi.Pa6);
                LogRoi("pom  ", "after", optimizedRoi.Pom);
                LogRoi("MTF10", "after", optimizedRoi.Mtf);
                LogRoi("SNR  ", "after", optimizedRoi.Snr);

                // Drawing changes the slice passed in, which EvvovikSteps sets to the annotated
                // slice when rendering is requested. The regions are drawn after optimisation, so
                // the outlines show the final positions.
                if (renderRegionsOfInterest)
                {
                    Log.Info("ROIs are rendered to image.");
                    NativeWrapper.RenderROIToImage(sagittalSlice, optimizedRoi.Pom);
                    NativeWrapper.RenderROIToImage(sagittalSlice, optimizedRoi.Pa6);
                    NativeWrapper.RenderROIToImage(sagittalSlice, optimizedRoi.Snr);
                    NativeWrapper.RenderROIToImage(sagittalSlice, optimizedRoi.Mtf);
                }

                // No validation messages are passed, so this result reports IsValid as true.
                return new RoiDetectionResult(
                    optimizedRoi.Pa6, 
                    optimizedRoi.Pom, 
                    optimizedRoi.Mtf, 
                    defaults.ProjectionImage, 
                    optimizedRoi.Snr);
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Unexpected exception detecting the regions of interest: {ex.Message}");

                // The defaults are loaded again because the try block's variable is out of scope
                // here. If loading was what failed, as for an unsupported volume size, this throws
                // again and the exception leaves the method. A failure during rendering also lands
                // here, possibly after some regions were already drawn.
                var defaults = RegionOfInterestDefaults.LoadDefaultsFor(volumeSize, new ImageSize(sagittalSlice.Width, sagittalSlice.Height), sagittalSlice.PixelSize);

                var pa6Roi = defaults.Contrast.Pa6;
                var pomRoi = defaults.Contrast.Pom;
                var mtf10Roi = defaults.ModulationTransferFunction10;
                var projectionImageRoi = defaults.ProjectionImage;
                var snrRoi = defaults.SignalToNoiseRatio;

                // Built without messages, so the fallback also reports IsValid as true; only the
                // log records the failure.
                return new RoiDetectionResult(pa6Roi, pomRoi, mtf10Roi, projectionImageRoi, snrRoi);
            }
        }
    }
}
