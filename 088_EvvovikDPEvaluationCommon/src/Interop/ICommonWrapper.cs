/*
 * Declares the image-analysis contracts that evaluation code calls. ICommonWrapper is the shared
 * base for drawing ROIs and text into images and for resizing them. Three interfaces extend it
 * with measurements for different evaluations, such as mean, SNR, MTF, contrast, noise,
 * homogeneity and uniformity. ROIs are passed as RoiBaseClass objects, and RegionsOfInterest
 * bundles the four ROIs that the OptimizeROIs methods take and return.
 */
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DPEvaluation.Common.Interop
{
    public interface ICommonWrapper
    {
        /// <summary>
        /// Each drawing and resizing operation has a float and a ushort overload, so either pixel
        /// type can be annotated.
        /// </summary>
        void RenderROIToImage(IImage<float> img, Phobos.Common.RoiBaseClass roi);
        void RenderROIToImage(IImage<ushort> img, Phobos.Common.RoiBaseClass roi);
        void RenderTextToImage(IImage<float> img, string text, int posX, int posY);
        /// <summary>
        /// The foregroundColour overloads take the colour as a pixel value of the image's own type.
        /// </summary>
        void RenderTextToImage(IImage<float> img, string text, int posX, int posY, float foregroundColour);
        void RenderTextToImage(IImage<ushort> img, string text, int posX, int posY);
        void RenderTextToImage(IImage<ushort> img, string text, int posX, int posY, ushort foregroundColour);
        /// <summary>
        /// Returns the resized image with the same pixel type as the input.
        /// </summary>
        IImage<ushort> ResizeImg(IImage<ushort> img, int newWidth, int newHeight);
        IImage<float> ResizeImg(IImage<float> img, int newWidth, int newHeight);
    }
    public interface IEvvovikWrapper : ICommonWrapper
    {
        double CalcMean(IImage<float> img, Phobos.Common.RoiBaseClass roi);
        double CalcMean(IImage<ushort> img, Phobos.Common.RoiBaseClass roi);
        double CalcSnr(IImage<float> img, Phobos.Common.RoiBaseClass roi);
        MtfResult CalcMtf(IImage<float> img, Phobos.Common.RoiBaseClass roi);
        /// <summary>
        /// Takes the current ROI set and returns a RegionsOfInterest; the struct has no setters, so
        /// callers must use the returned value to get the optimised ROIs.
        /// </summary>
        RegionsOfInterest OptimizeROIs(IImage<float> img, float minVariationThresh, float minGVOffset, RegionsOfInterest rois, Phobos.Common.RoiBaseClass threshold_ROI);
        double CalcContrast(IImage<float> img, Phobos.Common.RoiBaseClass roi1, Phobos.Common.RoiBaseClass roi2);
     }

    /// <summary>
    /// Read-only bundle of four ROIs; as a struct it is copied when passed, and a default instance
    /// holds null for all four.
    /// </summary>
    public struct RegionsOfInterest
    {
        public RegionsOfInterest(Phobos.Common.RoiBaseClass pa6, Phobos.Common.RoiBaseClass pom, Phobos.Common.RoiBaseClass mtf, Phobos.Common.RoiBaseClass snr)
        {
            this.Pa6 = pa6;
            this.Pom = pom;
            this.Mtf = mtf;
            Snr = snr;
        }
        public Phobos.Common.RoiBaseClass Pa6 { get; }
        public Phobos.Common.RoiBaseClass Pom { get; }
        public Phobos.Common.RoiBaseClass Mtf { get; }
        public Phobos.Common.RoiBaseClass Snr { get; }
    }
    /// <summary>
    /// Matches IEvvovikWrapper for mean, MTF and ROI optimisation, but contrast comes as a scale
    /// factor computed from two ROIs and their linear attenuation values.
    /// </summary>
    public interface I21Cfr1020Wrapper : ICommonWrapper
    {
        double CalcMean(IImage<float> img, Phobos.Common.RoiBaseClass roi);
        MtfResult CalcMtf(IImage<float> img, Phobos.Common.RoiBaseClass roi);
        RegionsOfInterest OptimizeROIs(IImage<float> img, float minVariationThresh, float minGVOffset, RegionsOfInterest rois, Phobos.Common.RoiBaseClass threshold_Roi);
        double CalcContrastScale(IImage<float> img, Phobos.Common.RoiBaseClass pomRoi, double linearAttenuationPom, Phobos.Common.RoiBaseClass pa6Roi, double linearAttenuationPa6);
        /// <summary>
        /// Takes the result of CalcContrastScale as its contrastScale argument, so that value has
        /// to be computed first.
        /// </summary>
        double CalcNoise(IImage<float> img, Phobos.Common.RoiBaseClass roi, double linearAttenuation, double contrastScale);
    }

    /// <summary>
    /// Works on IVolumeSlice instead of IImage; the two optimal calls take a flag that controls
    /// rendering the chosen ROI into the slice.
    /// </summary>
    public interface IPhantomDINWrapper : ICommonWrapper
    {
        OptimalMtfResult CalcOptimalMtf(IVolumeSlice<float> img, Phobos.Common.RoiBaseClass roi1, Phobos.Common.RoiBaseClass roi2, bool renderOptimalROIIntoImg);
        ContrastToNoiseRatio CalcOptimalCnr(IVolumeSlice<float> img, Phobos.Common.RoiBaseClass roi1, Phobos.Common.RoiBaseClass roi2, bool renderOptimalROIIntoImg);
        /// <summary>
        /// Takes a five-ROI RegionOfInterestLayout instead of a single ROI.
        /// </summary>
        double CalcHomogeneity(IVolumeSlice<float> img, RegionOfInterestLayout layout, float contrast);
        double CalcNoise(IVolumeSlice<float> img, Phobos.Common.RoiBaseClass roi);
        double CalcMean(IVolumeSlice<float> img, Phobos.Common.RoiBaseClass roi);
        double CalcUniformity(IVolumeSlice<float> img, RegionOfInterestLayout layout, double meanRef);
    }   
}
