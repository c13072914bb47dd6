using System;
using System.Linq;

using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.Common.Interop
{
    /// <summary>
    /// Measurements on DIN/UK phantom slices.
    /// </summary>
    public class PhantomDINWrapper : CommonWrapper, IPhantomDINWrapper
    {
        /// <summary>
        /// Searches the line from roi1 to roi2 for the strongest edge and returns its MTF; UsedRoi
        /// is null (and MTF10/MTF50 NaN) when no edge stands above the noise.
        /// </summary>
        public OptimalMtfResult CalcOptimalMtf(IVolumeSlice<float> img, RoiBaseClass roi1, RoiBaseClass roi2, bool renderOptimalROIIntoImg)
        {
            var (usedRoi, mtf) = NativeKernels.ComputeOptimalMtf(img, roi1.ToPixelRoi(img), roi2.ToPixelRoi(img));
            if (usedRoi == null)
            {
                return new OptimalMtfResult(null, mtf);
            }
            var usedRoiMm = NativeKernels.ToRoiMM(usedRoi, img, roi1);
            if (renderOptimalROIIntoImg)
            {
                RenderROIToImage(img, usedRoiMm);
            }
            return new OptimalMtfResult(usedRoiMm, mtf);
        }

        /// <summary>
        /// Best contrast-to-noise ratio of the two ends of a region of roi1's size moved on the line
        /// from roi1 to roi2: |mean1 - mean2| / sqrt(sd1^2 + sd2^2), with |mean1 - mean2| as contrast.
        /// </summary>
        public ContrastToNoiseRatio CalcOptimalCnr(IVolumeSlice<float> img, RoiBaseClass roi1, RoiBaseClass roi2, bool renderOptimalROIIntoImg)
        {
            var cnr = NativeKernels.ComputeOptimalCnr(img, roi1.ToPixelRoi(img), roi2.ToPixelRoi(img));
            if (renderOptimalROIIntoImg)
            {
                var end = new RoiBaseClass(0, 0, cnr.roi1.Width * img.PixelSize.Width, cnr.roi1.Height * img.PixelSize.Height);
                RenderROIToImage(img, NativeKernels.ToRoiMM(cnr.roi1, img, end));
                RenderROIToImage(img, NativeKernels.ToRoiMM(cnr.roi2, img, end));
            }
            return new ContrastToNoiseRatio(cnr.ratio, cnr.contrast);
        }

        /// <summary>
        /// contrast / largest |mean(outer ROI) - mean(centre ROI)|: how many times the largest
        /// deviation of the four outer regions from the centre fits into the given contrast, so a
        /// more homogeneous slice gives a larger value (infinite when there is no deviation).
        /// </summary>
        public double CalcHomogeneity(IVolumeSlice<float> img, RegionOfInterestLayout layout, float contrast)
        {
            var centre = CalcMean(img, layout.Center);
            var deviation = new[] { layout.Left, layout.Lower, layout.Right, layout.Upper }
                .Max(roi => Math.Abs(CalcMean(img, roi) - centre));
            return contrast / deviation;
        }

        /// <summary>
        /// Standard deviation in the ROI after removing a fitted plane (shading).
        /// </summary>
        public double CalcNoise(IVolumeSlice<float> img, RoiBaseClass roi) =>
            NativeKernels.ComputeNoise(NativeKernels.GetFloatImageRoi(img, roi.ToPixelRoi(img)));

        public double CalcMean(IVolumeSlice<float> img, RoiBaseClass roi) =>
            NativeKernels.ComputeMean(NativeKernels.GetFloatImageRoi(img, roi.ToPixelRoi(img)));

        /// <summary>
        /// The mean of the layout region that lies furthest from meanRef, so it can be checked
        /// against meanRef with a relative tolerance.
        /// </summary>
        public double CalcUniformity(IVolumeSlice<float> img, RegionOfInterestLayout layout, double meanRef)
        {
            return new[] { layout.Center, layout.Left, layout.Lower, layout.Right, layout.Upper }
                .Select(roi => CalcMean(img, roi))
                .OrderByDescending(mean => Math.Abs(mean - meanRef))
                .First();
        }
    }
}
