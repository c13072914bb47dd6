/*
 * Combines a list of image parameters into one IImageInfo, with the volume size passed alongside
 * the list.
 */
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Phobos.Common.DefinitionTypes;
using System.Collections.Generic;

namespace Evvovik.DPEvaluation.Shared.InspectionImages
{
    public interface IImageCombiner
    {
        IImageInfo CombineImages(List<ImageParameter> imageList, VolumeSize volumeSize);
    }
}
