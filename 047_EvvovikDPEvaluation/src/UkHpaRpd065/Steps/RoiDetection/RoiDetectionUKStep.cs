/*
 * Places the phantom's regions of interest on a slice. It loads the size-dependent defaults and
 * resizes and centres the noise ROI on the image. It then moves the three material ROIs relative
 * to an axial kernel ROI and detects the kernel on sagittal and coronal slices. The defaults
 * object is mutated in place and handed to RoiDetectionUKResult. Without an axial kernel ROI, only
 * the noise ROI changes. Any exception becomes an invalid result.
 */
using System;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.PhantomDIN.Steps.RoiDetection;
using Evvovik.DPEvaluation.Shared;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps.RoiDetection.Defaults;
using Evvovik.Phobos.Common;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.RoiDetection
{
    public sealed class RoiDetectionUKStep : IRoiDetectionUKStep
    {
        public RoiDetectionUKStep(IDinKernelDetector kernelDetector = null, IRoiDefaultsUKFactory defaultsFactory = null, 
            ILoggingService<RoiDetectionUKStep> log = null)
        {
            KernelDetector = kernelDetector ?? new DinKernelDetector();
            Log = log ?? new LoggingService<RoiDetectionUKStep>();
            RegionOfInterestDefaults = defaultsFactory ?? new RoiDefaultsUKFactory();
        }

        private IDinKernelDetector KernelDetector { get; }
        private ILoggingService<RoiDetectionUKStep> Log { get; }
        private IRoiDefaultsUKFactory RegionOfInterestDefaults { get; }


        public RoiDetectionUKResult DetectUKRegionsOfInterest(RoiBaseClass axialKernelRoi, IVolumeSlice<float> slice,
            IVolumeSlice<float> sliceSagittal, IVolumeSlice<float> sliceCoronal,
            (VolumeSize Index, uint IdxSlice, double volumeDiameter) @params)
        {
            try
            {
                // Reads Index and volumeDiameter from the tuple; IdxSlice is used later for kernel
                // detection.
                var rois = RegionOfInterestDefaults.LoadDefaultsFor(@params.Index, @params.volumeDiameter);
                // Calculate noise ROI from image height and width
                var imageWidthMM = slice.Width * slice.PixelSize.Width;
                var imageHeightMM = slice.Height * slice.PixelSize.Height;
                // Example: 400 px at 0.25 mm is 100 mm wide. Both sides become 40 mm, since both
                // use the image width. XPosMM = 50 - 20 + origin[0], which centres the ROI.
                rois.Noise.WidthMM = imageWidthMM * 0.4;
                rois.Noise.HeightMM = imageWidthMM * 0.4;
                rois.Noise.XPosMM = imageWidthMM / 2f - rois.Noise.WidthMM / 2 + slice.VolumeParameter.Origin[0];
                rois.Noise.YPosMM = imageHeightMM / 2f - rois.Noise.HeightMM / 2 + slice.VolumeParameter.Origin[1];
                
                // Early return. The material ROIs keep their default positions and both kernel
                // ROIs are null.
                if (axialKernelRoi == null)
                {
                    return new RoiDetectionUKResult(null, null, rois);
                }

                var materialY = DetectMaterialRegionOfInterestBounds(axialKernelRoi, rois.MaterialIntensity);
                // Item3 is X and Item2 is BottomY. All three ROIs share X and sit 10 mm apart,
                // each shifted by 1. For example, BottomY -30 gives Air -39, PVC -29 and PMMA -19.
                rois.MaterialIntensity.Air.XPosMM = materialY.Item3;
                rois.MaterialIntensity.PVC.XPosMM = materialY.Item3;
                rois.MaterialIntensity.PMMA.XPosMM = materialY.Item3;
                rois.MaterialIntensity.Air.YPosMM = materialY.Item2 - 10 + 1;
                rois.MaterialIntensity.PVC.YPosMM = materialY.Item2 + 0 + 1;
                rois.MaterialIntensity.PMMA.YPosMM = materialY.Item2 + 10 + 1;


                RoiBaseClass kernelSagittal = null;
                //Sagittal kernel detection
                var kernelRoiSagittal = KernelDetector.DetectDinKernelRoi(sliceSagittal, (int) @params.IdxSlice, false, true);
                if (kernelRoiSagittal != null)
                {
                    // Converts the detector's ROI using the slice's pixel size and the volume's X
                    // and Z sizes.
                    kernelSagittal = RoiBaseClassExtensions.ToSagittalCoronalRoiMM<float>(kernelRoiSagittal, sliceSagittal.PixelSize,
                        sliceSagittal.VolumeParameter.VolSizeX, sliceSagittal.VolumeParameter.VolSizeZ);
                }

                RoiBaseClass kernelCoronal = null;
                //Coronal kernel detection
                var kernelRoiCoronal = KernelDetector.DetectDinKernelRoi(sliceCoronal, (int)@params.IdxSlice, false, true);
                if (kernelRoiCoronal != null)
                {
                    kernelCoronal = RoiBaseClassExtensions.ToSagittalCoronalRoiMM<float>(kernelRoiCoronal, sliceCoronal.PixelSize,
                        sliceSagittal.VolumeParameter.VolSizeX, sliceSagittal.VolumeParameter.VolSizeZ);
                }

                return new RoiDetectionUKResult(kernelSagittal, kernelCoronal, rois); 
            }
            catch (Exception exception)
            {
                Log.Error(exception, "Unexpected exception detecting the regions of interest: " + exception.Message);
                return new RoiDetectionUKResult(exception);
            }
        }

        /// <summary>
        /// X centres a PVC-width ROI on the kernel. Kernel XPosMM 10 and WidthMM 20 with a PVC
        /// width of 18.5 give 10 + 10 - 9.25 = 10.75. TopY is 40 above the kernel's YPosMM.
        /// </summary>
        private (double TopY, double BottomY, double X) DetectMaterialRegionOfInterestBounds(RoiBaseClass kernelRoi,
            RegionOfInterestMaterialIntensity material)
        {
            var topY = kernelRoi.YPosMM + 40;
            var bottomY = kernelRoi.YPosMM;
            var x = (kernelRoi.XPosMM + kernelRoi.WidthMM / 2) - material.PVC.WidthMM / 2;

            return (topY, bottomY, x);
        }
    }
}
