/*
 * Chooses the ROI default set for a volume size and builds a new instance on each call from the
 * slice's pixel dimensions and pixel size. VolumeSize.Unused, and any value other than the three
 * listed sizes, throws NotSupportedException.
 */
using System;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common.DefinitionTypes;


namespace Evvovik.DPEvaluation.Evvovik.Steps.RoiDetection.Defaults
{
    public sealed class RoiDefaultsFactory : IRoiDefaultsFactory
    {
        public IVolumeSizeDependantRois LoadDefaultsFor(VolumeSize volumeSize,
                                                        IImageSize sliceSize,
                                                        IPixelSize pixelSize) =>
            volumeSize switch
            {
                VolumeSize.Unused => throw new NotSupportedException(""),
                VolumeSize.Vol_8x8 => new RoiDefaults8x8(sliceSize, pixelSize),
                VolumeSize.Vol_11x10 => new RoiDefaults11x10(sliceSize, pixelSize),
                VolumeSize.Vol_17x13 => new RoiDefaults17x13(sliceSize, pixelSize),
                _ => throw new NotSupportedException(""),
            };
    }
}
