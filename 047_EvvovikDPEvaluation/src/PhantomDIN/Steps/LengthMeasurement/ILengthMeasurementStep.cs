using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.LengthMeasurement
{
    /// <summary>
    /// Interface for the length measurement calculation
    /// </summary>
    public interface ILengthMeasurementStep
    {
        /// <summary>
        /// Performs the Length measurement on given Kernel ROI
        /// </summary>
        /// <param name="kernelRoi">Already detected KernelRoi. (as <see cref="RoiBaseClass"/>)</param>
        /// <param name="diagnostics">Types of the input parameters.</param>
        /// <param name="defaultParam">Defines the default parameter values for dimensions of the spatial resolution, e.g horizontal, vertical, ...</param>
        /// <param name="allowHorizontalMeasurement">Should horizontal measurements be allowed?</param>
        /// <param name="computeResultPerPixel">Compute Spatial resolution in sorrounding voxel (per pixel value)<value>default</value> or in Kernel center (point) if false.</param>
        LengthMeasurementResult PerformLengthMeasurement(RoiBaseClass kernelRoi, 
            (IVolumeSlice<float> slice, bool renderRegionsOfInterest) diagnostics, ParamBaseClass defaultParam, bool allowHorizontalMeasurement = false, bool computeResultPerPixel = true);

    }
}
