/*
 * Builds one serialized TIFF that gathers the inspection views of an evaluation. These are the
 * three axial slices computed by the steps, sagittal and coronal slices cut from the original
 * volume, an optional resized projection image, and captioned axial inspection slices. Views are
 * captioned and collected in order, then combined per volume size and written with the exposure
 * metadata. For 5x5 volumes the projection image is first remapped in place through a lookup table
 * built by InitializeLut and applied by LutLookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.DIN6868.Configuration;
using Evvovik.DPEvaluation.DIN6868.Steps.AxialSlicing;
using Evvovik.DPEvaluation.PhantomDIN;
using Evvovik.DPEvaluation.PhantomDIN.InspectionImages;
using Evvovik.DPEvaluation.Shared;
using Evvovik.DPEvaluation.Shared.InspectionImages;
using Evvovik.DPEvaluation.Shared.IO;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.DIN6868.InspectionImages
{
    public sealed class InspectionImageProvider : IInspectionImageProvider
    {
        public InspectionImageProvider(
            IImageCombiner imageCombiner = null,
            IImageOperations imageOperations = null,
            ISliceAnnotations sliceAnnotations = null,
            ITiffWriter tiffWriter = null,
            IVolumeSlicing volumeSlicing = null)
        {
            Annotations = sliceAnnotations ?? new SliceAnnotations();
            Combiner = imageCombiner ?? new ImageCombiner();
            ImageOperations = imageOperations ?? new ImageOperations();
            TiffWriter = tiffWriter ?? new TiffWriter();
            Slicing = volumeSlicing ?? new VolumeSlicing();
        }

        private IImageCombiner Combiner { get; }
        private IImageOperations ImageOperations { get; }
        private ISliceAnnotations Annotations { get; }
        private ITiffWriter TiffWriter { get; }
        private IVolumeSlicing Slicing { get; }

        /// <summary>
        /// The list order fixes the tile order handed to the combiner: axial, averaged axial,
        /// homogeneity axial, sagittal, coronal, then the diaphragm tile if present, then the
        /// inspection slices.
        /// </summary>
        public byte[] CreateSerializedInspectionImages<T>(
            IInspectionImageExposureData<T> exposureData,
            AxialSlicingResult<float> axialSlices,
            IInspectionSlicePositions slicePositions)
            where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            var imageList = new List<ImageParameter>();

            var axial = axialSlices.Axial;
            // The image is passed by reference, so RenderCaption may replace the local image; the
            // possibly new one is what gets added.
            Annotations.RenderCaption(ref axial, "axial");
            imageList.Add(new ImageParameter(axial, false));

            var axialAvg = axialSlices.AveragedAxial;
            Annotations.RenderCaption(ref axialAvg, "averaged axial");
            imageList.Add(new ImageParameter(axialAvg, false));

            var homogeneityAxial = axialSlices.HomogeneityAxial;
            Annotations.RenderCaption(ref homogeneityAxial, "homogeneity axial");
            imageList.Add(new ImageParameter(homogeneityAxial, false));

            var sagittal = Slicing.CreateSagittalSlice(exposureData.OriginalVolume, slicePositions.SagittalSlicePositionX);
            Annotations.RenderCaption(ref sagittal, "sagittal");
            // Both the main and the homogeneity axial positions are marked on the sagittal view,
            // each together with the structure element Z offset.
            Annotations.RenderAxialSlicePositions(ref sagittal, slicePositions.AxialSlicePositionZ, exposureData.StructureElementOffsetZ);
            Annotations.RenderAxialSlicePositions(ref sagittal, slicePositions.HomogeneityAxialSlicePositionZ, exposureData.StructureElementOffsetZ);
            imageList.Add(new ImageParameter(sagittal, false));

            var coronal = Slicing.CreateCoronalSlice(exposureData.OriginalVolume, slicePositions.CoronalSlicePositionY);
            Annotations.RenderCaption(ref coronal, "coronal");
            
            imageList.Add(new ImageParameter(coronal, false));

            if (exposureData.ProjectionImage != null)
            {
                // Only 5x5 volumes get the remapping, and it overwrites the projection image's
                // pixel data before resizing.
                if (exposureData.VolumeSize == VolumeSize.Vol_5x5)
                {
                    var lut = InitializeLut();
                    LutLookup(exposureData.ProjectionImage.DataView, lut);
                }

                // Resized to the pixel height of the axial slice.
                var diaphragm = ImageOperations.ResizeImage(exposureData.ProjectionImage, (uint)axial.Height);
                Annotations.RenderCaption(diaphragm, "diaphragm");
                imageList.Add(new ImageParameter(diaphragm, false));
            }

            if (exposureData.OriginalVolume != null)
            {
                var inspectionSlices = Slicing.CreateInspectionSlices(
                    exposureData.OriginalVolume,
                    slicePositions.InspectionSlicesAxialPositionsZ,
                    exposureData.StructureElementOffsetZ);

                // One maximum gray value over all inspection positions is computed and passed to
                // every caption, so each slice receives the same value.
                var maxAxialInspectionSliceValue = ImageOperations.GetMaxGrayValue(
                    exposureData.OriginalVolume,
                    slicePositions.InspectionSlicesAxialPositionsZ,
                    exposureData.StructureElementOffsetZ);
                for (var i = 0; i < inspectionSlices.Count(); ++i)
                {
                    var inspectionImage = inspectionSlices.ElementAt(i);
                    Annotations.RenderCaption(ref inspectionImage, $"axial {i}", maxAxialInspectionSliceValue);
                }

                imageList.AddRange(inspectionSlices.Select(slice => new ImageParameter(slice, false)));
                Annotations.RenderInspectionSlicePositions(ref coronal, slicePositions.InspectionSlicesAxialPositionsZ, exposureData.StructureElementOffsetZ);
            }

            var combinedImage = Combiner.CombineImages(imageList, exposureData.VolumeSize);
            return TiffWriter.SerializeTiffImage(combinedImage, exposureData.MetaData);
        }

        public void LutLookup(ArraySegment<ushort> viewin, ushort[] lut)
        {
            // Enumerable.Min throws on an empty sequence, so the view must hold at least one
            // value.
            var minValue = viewin.Min();
            // Adding the float offset turns value v into v - min + 0.5, and the ushort cast
            // truncates that to v - min, so the darkest pixel reads lut[0]. Example: min 100,
            // value 356 gives index 256.
            var vbase = -minValue + 0.5f;

            Func<ushort, ushort> converterFkt = value => lut[(ushort)(value + vbase)];

            var pos = 0;
            // pos counts from zero, so Offset + pos equals index and every value is written back
            // into the cell it was read from.
            for (var index = viewin.Offset; index < viewin.Offset + viewin.Count; ++index)
            {
                var x = viewin.Array[index];
                viewin.Array[viewin.Offset + pos] = converterFkt(x);
                pos++;
            }
        }

        /// <summary>
        /// Builds a 65536-entry table mapping each 16-bit value through the piecewise-linear curve
        /// of the sampling points, scaled to 0..65535 and rounded to the nearest integer.
        /// </summary>
        public ushort[] InitializeLut()
        {
            const int MaximalValue = 65535;
            ushort[] lut = new ushort[65536];
            int lutLength = lut.Length;

            // interpolation only works if values increasing
            SamplingPointEntry[] samplingPoints = new SamplingPointEntry[4]
            {
                new SamplingPointEntry(0, 0),
                new SamplingPointEntry(0.020, 0.18),
                new SamplingPointEntry(0.1, 0.20),            
                new SamplingPointEntry(1, 1)
            };

            for (int index = 0; index < lutLength; index++)
            {
                // input:  integers -> float 0...1 (old input in original Parameter)
                double pix_old = (double)index / (double)(lutLength - 1);

                // select correct interval by increasing look up interval
                int i = 0;
                // The i + 2 < Length bound stops i at the last segment, so every input past the
                // third point, up to 1, uses the segment from (0.1, 0.20) to (1, 1).
                while ((pix_old > samplingPoints[i + 1].Old) && (i + 2 < samplingPoints.Length))
                {
                    i++;
                }

                // output: floats 0...1 -> integers  (new output in original Parameter)
                double pix_new = (samplingPoints[i].New + (samplingPoints[i + 1].New - samplingPoints[i].New) * (pix_old - samplingPoints[i].Old) / (samplingPoints[i + 1].Old - samplingPoints[i].Old))
                    * MaximalValue;
                // Example: index 3277 gives pix_old about 0.05, inside the segment from (0.020,
                // 0.18) to (0.1, 0.20); 0.18 + 0.02 * 0.03 / 0.08 = 0.1875, times 65535 rounds to
                // 12288. Index 65535 gives exactly 1, so 65535.
                lut[index] = (ushort)(pix_new + 0.5);
            }

            return lut;
        }

        /// <summary>
        /// One point of the curve: Old is the normalized input and New the normalized output, both
        /// in 0..1.
        /// </summary>
        public class SamplingPointEntry
        {
            public SamplingPointEntry()
            {
            }

            public SamplingPointEntry(double oldval, double newval)
            {
                Old = oldval;
                New = newval;
            }

            public double New { get; set; }

            public double Old { get; set; }
        }
    }
}
