using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.RoiDetection
{
    /// <summary>
    /// Interface for the kernel structure element detection computed with findLocalMaxDouble as well as HotspotImage algorithms.
    /// <para>Detecting ALL peaks algorithms is AIDED_VOLUME_SLICE_ALL_PEAKS_RECOGNITION macro !</para>
    /// </summary>
    public interface IDinKernelDetector
    {
        /// <summary>
        /// Detects the kernel structure peak
        /// </summary>
        /// <param name="image">DataProcessingImage slice for the evaluation.</param>
        /// <param name="offset">Pixel offset placement.</param>
        /// <param name="allowSinglePeakDetection">Allow single peak with Center position in 3D without threshold detection for sagittal and coronal slice.</param>
        /// <param name="isSagittalCoronal">True for sagittal or coronal slice detection.</param>
        /// <returns>Detected kernel roi from given volume slice.</returns>
        IRoi DetectDinKernelRoi<T>(IImage<T> image, int offset = 0, bool allowSinglePeakDetection = false, bool isSagittalCoronal = false);
    }
}
