namespace Evvovik.DPEvaluation.Evvovik.InspectionImages
{
    using System;
    using System.Collections.Generic;

    using global::Evvovik.DataProcessing.Base.Interfaces;
    using global::Evvovik.DPEvaluation.PhantomEvvovik.Steps.SagittalSlicing;
    using global::Evvovik.DPEvaluation.Shared.InspectionImages;
    using global::Evvovik.DPEvaluation.Shared.IO;
    using global::Evvovik.DPEvaluation.Evvovik.Configuration;


    /// <summary>
    /// Implements the <see cref="IInspectionImageProvider"/> interface
    /// </summary>
    public sealed class InspectionImageProvider : IInspectionImageProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InspectionImageProvider"/> class.
        /// </summary>
        /// <param name="imageCombiner">The image combiner.</param>
        /// <param name="slicingAlgorithms">The slicing algorithms.</param>
        /// <param name="tiffWriter">The tiff writer.</param>
        public InspectionImageProvider(
            IImageCombiner imageCombiner = null,
            ISlicingAlgorithms slicingAlgorithms = null,
            ITiffWriter tiffWriter = null)
        {
            this.ImageCombiner = imageCombiner ?? new ImageCombiner();
            this.Slicing = slicingAlgorithms ?? new SlicingAlgorithms();
            this.TiffWriter = tiffWriter ?? new TiffWriter();
        }

        /// <summary>
        /// Gets the image combiner.
        /// </summary>
        /// <value>
        /// The image combiner.
        /// </value>
        private IImageCombiner ImageCombiner { get; }

        /// <summary>
        /// Gets the slicing.
        /// </summary>
        /// <value>
        /// The slicing.
        /// </value>
        private ISlicingAlgorithms Slicing { get; }

        /// <summary>
        /// Gets the tiff writer.
        /// </summary>
        /// <value>
        /// The tiff writer.
        /// </value>
        private ITiffWriter TiffWriter { get; }

        /// <summary>
        /// Creates the serialized inspection images.
        /// </summary>
        /// <typeparam name="T">The pixel format.</typeparam>
        /// <param name="exposureData">The exposure data.</param>
        /// <param name="slices">The sagittal slicing result.</param>
        /// <param name="settings">The inspection image settings.</param>
        /// <returns>
        /// The serialized inspection images result.
        /// </returns>
        public byte[] CreateSerializedInspectionImages<T>(
            ExposureData<T> exposureData,
            SagittalSlicingResult slices,
            IInspectionImageSettings settings)
            where T : struct, IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
        {
            // The order of the adds fixes the order of the parts in the combined image: sagittal,
            // coronal, axial, projection.
            var imageParameters = new List<ImageParameter>();
            if (settings.ExportSagittal)
            {
                // The sagittal slice is reused from the slicing step rather than cut from the
                // volume again.
                imageParameters.Add(new ImageParameter(slices.SagittalSlice));
            }

            if (settings.ExportCoronal)
            {
                // Coronal and axial slices are cut from the volume at the relative positions given
                // in the settings.
                var slice = this.Slicing.ComputeCoronalSlice(exposureData.Volume, settings.CoronalSlicePosition);
                imageParameters.Add(new ImageParameter(slice));
            }

            if (settings.ExportAxial)
            {
                var slice = this.Slicing.ComputeAxialSlice(exposureData.Volume, settings.AxialSlicePosition);
                imageParameters.Add(new ImageParameter(slice));
            }

            if (settings.ExportProjection)
            {
                // The projection is the only image added with the second argument set to false.
                imageParameters.Add(new ImageParameter(exposureData.ProjectionImage, false));
            }

            // When every export flag is false, the combiner receives an empty list.
            var inspectionImage = this.ImageCombiner.CombineImages(imageParameters, exposureData.VolumeSize);
            // The exposure metadata is serialized together with the combined image into the
            // returned TIFF buffer.
            return this.TiffWriter.SerializeTiffImage(inspectionImage, exposureData.MetaData);
        }
    }
}
