using System;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common.DefinitionTypes;


namespace Evvovik.DPEvaluation.Evvovik.Steps.RoiDetection.Defaults
{
    /// <summary>
    /// Maps a volume size to its default regions; adding a size needs a new defaults class and a
    /// case here.
    /// </summary>
    public sealed class RoiDefaultsFactory : IRoiDefaultsFactory
    {
        public IVolumeSizeDependantRois LoadDefaultsFor(VolumeSize volumeSize,
                                                        IImageSize sliceSize,
                                                        IPixelSize pixelSize) =>
            volumeSize switch
            {
                VolumeSize._Unknown => throw new NotSupportedException(""),
                VolumeSize._8x8 => new RoiDefaults8x8(sliceSize, pixelSize),
                VolumeSize._11x10 => new RoiDefaults11x10(sliceSize, pixelSize),
                VolumeSize._17x13 => new RoiDefaults17x13(sliceSize, pixelSize),
                _ => throw new NotSupportedException(""),
            };
    }
}
