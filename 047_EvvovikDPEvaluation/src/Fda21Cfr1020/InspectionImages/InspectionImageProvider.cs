/*
 * Builds one serialized inspection image. The sagittal slice from an earlier slicing result and,
 * when enabled, coronal and axial slices cut from the exposure volume are collected in that order.
 * They are merged by the image combiner for the volume size and written as TIFF bytes with the
 * exposure metadata. The export flags and slice positions come from the settings, such as
 * Fda21Cfr1020Settings.
 */
using System.Collections.Generic;

using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Fda21Cfr1020.Configuration;
using Evvovik.DPEvaluation.PhantomEvvovik.Steps.SagittalSlicing;
using Evvovik.DPEvaluation.Shared.InspectionImages;
using Evvovik.DPEvaluation.Shared.IO;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.InspectionImages
{
    public sealed class InspectionImageProvider : IInspectionImageProvider
    {
        /// <summary>
        /// Each dependency is optional; a null argument is replaced by the default implementation,
        /// so substitutes can be passed for any of the three.
        /// </summary>
        public InspectionImageProvider(IImageCombiner imageCombiner = null, ISlicingAlgorithms slicingAlgorithms = null, ITiffWriter tiffWriter = null)
        {
            ImageCombiner = imageCombiner ?? new ImageCombiner();
            Slicing = slicingAlgorithms ?? new SlicingAlgorithms();
            TiffWriter = tiffWriter ?? new TiffWriter();
        }

        private IImageCombiner ImageCombiner { get; }

        private ISlicingAlgorithms Slicing { get; }

        private ITiffWriter TiffWriter { get; }

        public byte[] CreateSerializedInspectionImages(ExposureData exposureData, SagittalSlicingResult slices, IInspectionImageSettings settings)
        {
            var inList = new List<ImageParameter>();

            if (settings.ExportSagittal)
            {
                inList.Add(new ImageParameter(slices.SagittalSlice, true));
            }

            if (settings.ExportCoronal)
            {
                // The coronal slice is cut at CoronalSlicePosition from the full volume, not taken
                // from the sagittal result.
                var axialSlice = Slicing.ComputeCoronalSlice<ushort>(exposureData.Volume, settings.CoronalSlicePosition);
                inList.Add(new ImageParameter(axialSlice, true));
            }

            if (settings.ExportAxial)
            {
                var axialSlice = Slicing.ComputeAxialSlice<ushort>(exposureData.Volume, settings.AxialSlicePosition);
                inList.Add(new ImageParameter(axialSlice, true));
            }

            var outImage = ImageCombiner.CombineImages(inList, exposureData.VolumeSize);
            return TiffWriter.SerializeTiffImage(outImage, exposureData.MetaData);
        }
    }
}
