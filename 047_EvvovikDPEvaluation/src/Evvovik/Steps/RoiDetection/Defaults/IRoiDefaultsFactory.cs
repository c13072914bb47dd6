/*
 * Loads default regions of interest for a volume size, given the slice image size and pixel size.
 */
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.Evvovik.Steps.RoiDetection.Defaults
{
    public interface IRoiDefaultsFactory
    {
        IVolumeSizeDependantRois LoadDefaultsFor(VolumeSize volumeSize, IImageSize sliceSize, IPixelSize pixelSize);
    }
}
