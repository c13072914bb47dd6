/*
 * Detects regions of interest from an axial kernel region and three float slices: averaged axial,
 * sagittal and coronal.
 */
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.RoiDetection
{
    public interface IRoiDetectionUKStep
    {
        /// <summary>
        /// The tuple bundles the volume size (named Index), a slice index and the volume diameter.
        /// </summary>
        RoiDetectionUKResult DetectUKRegionsOfInterest(
            RoiBaseClass axialKernelRoi,
            IVolumeSlice<float> averagedAxialSlice,
            IVolumeSlice<float> sliceSagittal,
            IVolumeSlice<float> sliceCoronal,
            (VolumeSize Index, uint IdxSlice, double volumeDiameter) @params);
    }
}
