/*
 * Builds one serialized TIFF that gathers captioned inspection images for the acceptance test.
 * CreateSerializedInspectionImages walks the test regions in a fixed order. For each region it
 * either cuts a new sagittal or coronal slice from the original volume through the slicing
 * service, or takes a slice already produced by the axial or non-axial slicing step. It captions
 * each image and appends it to a list of ImageParameter. When the original volume is present, a
 * series of axial inspection slices follows. The list then goes to the image combiner, and the
 * combined image is written by the TIFF writer with the exposure metadata.
 */
namespace Evvovik.DPEvaluation.UkHpaRpd065.InspectionImages
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Configuration;
    using PhantomDIN.InspectionImages;
    using Shared.InspectionImages;
    using Shared.IO;
    using Steps.AxialSlicing;
    using Steps.NonAxialSlicing;

    /// <summary>
    /// Implements <see cref="IInspectionImageProvider"/>.
    /// </summary>
    public sealed class InspectionImageProvider : IInspectionImageProvider
    {
        /// <summary>
        /// Constructs a <see cref="InspectionImageProvider"/> that defines the images created for the acceptance test.
        /// </summary>
        /// <param name="imageCombiner"><see cref="IImageCombiner"/> to combine images.</param>
        /// <param name="imageOperations"><see cref="IImageOperations"/> to operate on given images.</param>
        /// <param name="sliceAnnotations"><see cref="ISliceAnnotations"/> to add annotations to slices.</param>
        /// <param name="tiffWriter"><see cref="ITiffWriter"/> for serialization of tiff images.</param>
        /// <param name="volumeSlicing">Provides methods to get one or more volume slice types for different phantom configurations</param>
        public InspectionImageProvider(
            IImageCombiner imageCombiner = null,
            IImageOperations imageOperations = null,
            ISliceAnnotations sliceAnnotations = null,
            ITiffWriter tiffWriter = null,
            IVolumeSlicing volumeSlicing = null)
        {
            // Each collaborator is optional; a null argument falls back to the default
            // implementation, so a call with no arguments wires up the full default pipeline.
            this.Annotations = sliceAnnotations ?? new SliceAnnotations();
            this.Combiner = imageCombiner ?? new ImageCombiner();
            this.ImageOperations = imageOperations ?? new ImageOperations();
            this.TiffWriter = tiffWriter ?? new TiffWriter();
            this.Slicing = volumeSlicing ?? new VolumeSlicing();
        }

        /// <summary>
        /// Gets the <see cref="IImageCombiner"/> to combine images.
        /// </summary>
        private IImageCombiner Combiner { get; }

        /// <summary>
        /// Gets the <see cref="IImageOperations"/> to operate on given images.
        /// </summary>
        private IImageOperations ImageOperations { get; }

        /// <summary>
        /// Gets the <see cref="ISliceAnnotations"/> to add annotations to slices.
        /// </summary>
        private ISliceAnnotations Annotations { get; }

        /// <summary>
        /// Gets the <see cref="ITiffWriter"/> for serialization of tiff images.
        /// </summary>
        private ITiffWriter TiffWriter { get; }

        /// <summary>
        /// Gets the <see cref="IVolumeSlicing"/> which provides methods to get the different volume slice types for analysis and for manual review of the phantoms.
        /// </summary>
        private IVolumeSlicing Slicing { get; }

        /// <summary>
        /// Create inspection images from given results of slicing steps.
        /// </summary>
        /// <typeparam name="T">Type of pixel values.</typeparam>
        /// <param name="exposureData"><see cref="IInspectionImageExposureData{T}"/> with images data for the inspection images.</param>
        /// <param name="axialSlices">Previously evaluated <see cref="AxialSlicingResult{T}"/> steps results.</param>
        /// <param name="nonAxialSlices">Previously evaluated <see cref="NonAxialSlicingResult{T}"/> steps results.</param>
        /// <param name="slicePositions">Provides the various slice positions.</param>
        /// <returns>Serialized tiff image including all the inspection images.</returns>
        public byte[] CreateSerializedInspectionImages<T>(
            IInspectionImageExposureData<T> exposureData,
            AxialSlicingResult<float> axialSlices,
            NonAxialSlicingResult<float> nonAxialSlices,
            IInspectionSlicePositions slicePositions)
            where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            // Collects the images in the order they are added, which is the order of the list
            // handed to the combiner at the end.
            var sliceParameter = new List<ImageParameter>();

            #region Ax2003

            // Sagittal overview cut from the original volume at the configured X position, which
            // SlicePositions sets to -10.
            var sagittalImageNoiseAx2003 = this.Slicing.CreateSagittalSlice(
                exposureData.OriginalVolume,
                slicePositions.SagittalSlicePositionX);

            // RenderCaption takes the image by ref and so may replace the local. Each image is
            // therefore wrapped in an ImageParameter only after all its annotations, because the
            // wrapper is built from whatever value the local holds at that moment.
            this.Annotations.RenderCaption(ref sagittalImageNoiseAx2003, "noise overview sagittal");

            // Marks the three entries of the multiple axial positions, so that collection needs at
            // least three; with SlicePositions these are 20, -20 and -31, each passed together
            // with the structure element Z offset.
            this.Annotations.RenderAxialSlicePositions(ref sagittalImageNoiseAx2003, slicePositions.MultipleAxialPositionsZ[0], exposureData.StructureElementOffsetZ);
            this.Annotations.RenderAxialSlicePositions(ref sagittalImageNoiseAx2003, slicePositions.MultipleAxialPositionsZ[1], exposureData.StructureElementOffsetZ);
            this.Annotations.RenderAxialSlicePositions(ref sagittalImageNoiseAx2003, slicePositions.MultipleAxialPositionsZ[2], exposureData.StructureElementOffsetZ);
            sliceParameter.Add(new ImageParameter(sagittalImageNoiseAx2003));

            // The noise slices come ready-made from the axial slicing result; here they only get a
            // caption before being appended.
            var noiseAboveCenter = axialSlices.AxialNoiseAboveCenter;
            this.Annotations.RenderCaption(ref noiseAboveCenter, "noise axial above center");
            sliceParameter.Add(new ImageParameter(noiseAboveCenter));

            var noiseBelowCenter = axialSlices.AxialNoiseBelowCenter;
            this.Annotations.RenderCaption(ref noiseBelowCenter, "noise axial below center");
            sliceParameter.Add(new ImageParameter(noiseBelowCenter));

            var noiseBottom = axialSlices.AxialNoiseBottom;
            this.Annotations.RenderCaption(ref noiseBottom, "noise axial bottom");
            sliceParameter.Add(new ImageParameter(noiseBottom));

            #endregion

            #region Ax2005

            // A second sagittal slice from the same volume and X position, marked with the same
            // three axial positions but captioned for uniformity.
            var sagittalUniformityAx2005 = this.Slicing.CreateSagittalSlice(
                exposureData.OriginalVolume,
                slicePositions.SagittalSlicePositionX);

            this.Annotations.RenderCaption(ref sagittalUniformityAx2005, "uniformity overview sagittal");

            this.Annotations.RenderAxialSlicePositions(ref sagittalUniformityAx2005, slicePositions.MultipleAxialPositionsZ[0], exposureData.StructureElementOffsetZ);
            this.Annotations.RenderAxialSlicePositions(ref sagittalUniformityAx2005, slicePositions.MultipleAxialPositionsZ[1], exposureData.StructureElementOffsetZ);
            this.Annotations.RenderAxialSlicePositions(ref sagittalUniformityAx2005, slicePositions.MultipleAxialPositionsZ[2], exposureData.StructureElementOffsetZ);
            sliceParameter.Add(new ImageParameter(sagittalUniformityAx2005));

            // Like the noise slices, the uniformity slices are taken from the axial slicing
            // result, in the order above center, below center, bottom.
            var uniformityAboveCenter = axialSlices.AxialUniformityAboveCenter;
            this.Annotations.RenderCaption(ref uniformityAboveCenter, "uniformity axial above center");
            sliceParameter.Add(new ImageParameter(uniformityAboveCenter));

            var uniformityBelowCenter = axialSlices.AxialUniformityBelowCenter;
            this.Annotations.RenderCaption(ref uniformityBelowCenter, "uniformity axial below center");
            sliceParameter.Add(new ImageParameter(uniformityBelowCenter));

            var uniformityBottom = axialSlices.AxialUniformityBottom;
            this.Annotations.RenderCaption(ref uniformityBottom, "uniformity axial bottom");
            sliceParameter.Add(new ImageParameter(uniformityBottom));
            #endregion

            #region Kernel

            // A third sagittal slice at the same position; unlike the two overviews above, it
            // marks a single axial position, Z = 0, together with the structure element offset.
            var sagittalKernel = this.Slicing.CreateSagittalSlice(
                exposureData.OriginalVolume,
                slicePositions.SagittalSlicePositionX);

            this.Annotations.RenderCaption(ref sagittalKernel, "kernel overview sagittal");
            this.Annotations.RenderAxialSlicePositions(ref sagittalKernel, 0d, exposureData.StructureElementOffsetZ);
            sliceParameter.Add(new ImageParameter(sagittalKernel));

            #endregion

            #region Ax2009

            // The MTF, CNR, intensity and axial spatial images below are reused from the axial
            // slicing result and only captioned.
            var mtfAxialCenter = axialSlices.AxialCenter;
            this.Annotations.RenderCaption(ref mtfAxialCenter, "MTF axial center");
            sliceParameter.Add(new ImageParameter(mtfAxialCenter));
            #endregion

            #region Ax2011

            var averagedAxial = axialSlices.AveragedAxial;
            this.Annotations.RenderCaption(ref averagedAxial, "CNR axial average");
            sliceParameter.Add(new ImageParameter(averagedAxial));

            #endregion

            #region Ax2015

            var IntensityAxial = axialSlices.AxialIntensity;
            this.Annotations.RenderCaption(ref IntensityAxial, "intensity axial");
            sliceParameter.Add(new ImageParameter(IntensityAxial));

            #endregion

            #region Ax2019
            var axialSpatial = axialSlices.AxialSpatial;
            this.Annotations.RenderCaption(ref axialSpatial, "spatial axial");
            sliceParameter.Add(new ImageParameter(axialSpatial));

            #endregion

            #region Ax2020

            // The coronal and sagittal spatial images come from the non-axial slicing result
            // rather than the axial one.
            var nonaxialSpatialCoronal = nonAxialSlices.Spatial_Coronal;
            this.Annotations.RenderCaption(ref nonaxialSpatialCoronal, "spatial coronal");
            sliceParameter.Add(new ImageParameter(nonaxialSpatialCoronal));

            #endregion

            #region Ax2021

            var nonaxialSpatialSagittal = nonAxialSlices.Spatial_Sagittal;
            this.Annotations.RenderCaption(ref nonaxialSpatialSagittal, "spatial sagittal");
            sliceParameter.Add(new ImageParameter(nonaxialSpatialSagittal));
            #endregion

            #region Coronal
            // Coronal slice cut at the configured Y position, which SlicePositions sets to -10 for
            // Vol_8x8 and Vol_11x10 and to 10 otherwise.
            var coronal = this.Slicing.CreateCoronalSlice(
                exposureData.OriginalVolume,
                slicePositions.CoronalSlicePositionY);

            this.Annotations.RenderCaption(ref coronal, "coronal");
            sliceParameter.Add(new ImageParameter(coronal));
            #endregion

            #region Inspection
            // Inspection slices are added only when the original volume is present; otherwise the
            // list ends with the coronal image.
            if (exposureData.OriginalVolume != null)
            {
                // One axial slice is cut per inspection Z position; with SlicePositions that gives
                // 15 positions, from 30 down to -30.
                var inspectionSlices = this.Slicing.CreateInspectionSlices(
                    exposureData.OriginalVolume,
                    slicePositions.InspectionSlicesAxialPositionsZ,
                    exposureData.StructureElementOffsetZ);
                // One maximum gray value is computed over the volume at the same positions and
                // offset, and the same value is passed to every caption call below.
                var maxGrayValue = this.ImageOperations.GetMaxGrayValue(
                    exposureData.OriginalVolume,
                    slicePositions.InspectionSlicesAxialPositionsZ,
                    exposureData.StructureElementOffsetZ);

                // Captions are numbered by index in the sequence, so with 15 positions they run
                // from axial 0 (Z = 30) to axial 14 (Z = -30).
                for (int i = 0; i < inspectionSlices.Count(); i++)
                {
                    var currentSlice = inspectionSlices.ElementAt(i);
                    this.Annotations.RenderCaption(ref currentSlice, $"axial {i}", maxGrayValue);
                }

                // The inspection slices are appended after the coronal image, keeping their
                // sequence order.
                sliceParameter.AddRange(inspectionSlices.Select(slice => new ImageParameter(slice)));

                // Marks every inspection Z position, together with the structure element offset,
                // on the coronal slice.
                this.Annotations.RenderInspectionSlicePositions(ref coronal, slicePositions.InspectionSlicesAxialPositionsZ, exposureData.StructureElementOffsetZ);
            }
            #endregion

            // The combiner receives the whole list plus the volume size from the exposure data;
            // its result and the exposure metadata go to the TIFF writer, whose bytes are returned
            // as they are.
            var combinedImageData = this.Combiner.CombineImages(sliceParameter, exposureData.VolumeSize);
            return this.TiffWriter.SerializeTiffImage(combinedImageData, exposureData.MetaData);
        }
    }
}
