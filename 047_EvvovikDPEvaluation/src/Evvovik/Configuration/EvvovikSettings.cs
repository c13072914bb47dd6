namespace Evvovik.DPEvaluation.Evvovik.Configuration
{
    using System;

    using global::Evvovik.Phobos.Common.DefinitionTypes;


    /// <summary>
    /// Implements the <see cref="IStepsSettings"/> and <see cref="IInspectionImageSettings"/> interface
    /// </summary>
    public sealed class EvvovikSettings : IStepsSettings, IInspectionImageSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EvvovikSettings"/> class.
        /// </summary>
        /// <param name="volumeSize">Size of the volume.</param>
        /// <exception cref="NotSupportedException">Will be thrown if a <paramref name="volumeSize"/> is unsupported.</exception>
        public EvvovikSettings(VolumeSize volumeSize)
        {
            // The values set before the size checks are shared by every volume size.
            this.MinVariationThreshold = 0.01;
            this.MinGVOffset = 25.0;
            // ROI rendering is off, so the measured images are passed on without ROI outlines.
            this.RenderRegionsOfInterest = false;

            this.ExportAxial = true;
            this.ExportCoronal = true;
            this.ExportProjection = true;
            this.ExportSagittal = true;
            // The sagittal position is the same for every size. With the slicing step's (int)(0.5
            // * VolSizeY), a volume 256 voxels deep in y gives index 128.
            this.SagittalSlicePosition = 0.5;

            // specialized code for specific volume sizes
            if (volumeSize == VolumeSize.Vol_17x13)
            {
                // The 256 volume moves the axial slice below centre and the coronal slice above
                // centre.
                this.AxialSlicePosition = 0.4;
                this.CoronalSlicePosition = 0.6;
                // These early returns keep the fallback at the end from overwriting the
                // size-specific positions.
                return;
            }

            if (volumeSize == VolumeSize.Vol_11x10)
            {
                this.AxialSlicePosition = 0.5;
                this.CoronalSlicePosition = 0.4;
                return;
            }

            // Every size without its own branch, including 128, uses centred axial and coronal
            // slices.
            this.AxialSlicePosition = 0.5;
            this.CoronalSlicePosition = 0.5;
        }

        /// <summary>
        /// Gets the size of the axial slice position.
        /// </summary>
        /// <value>
        /// The size of the axial slice position.
        /// </value>
        /// <remarks>
        /// In relative values from [0.0, 1.0].
        /// </remarks>
        public double AxialSlicePosition { get; }

        /// <summary>
        /// Gets the size of the coronal slice position.
        /// </summary>
        /// <value>
        /// The size of the coronal slice position.
        /// </value>
        /// <remarks>
        /// In relative values from [0.0, 1.0].
        /// </remarks>
        public double CoronalSlicePosition { get; }

        /// <summary>
        /// Gets a value indicating whether [export axial].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [export axial]; otherwise, <c>false</c>.
        /// </value>
        public bool ExportAxial { get; }

        /// <summary>
        /// Gets a value indicating whether [export coronal].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [export coronal]; otherwise, <c>false</c>.
        /// </value>
        public bool ExportCoronal { get; }

        /// <summary>
        /// Gets a value indicating whether [export projection].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [export projection]; otherwise, <c>false</c>.
        /// </value>
        public bool ExportProjection { get; }

        /// <summary>
        /// Gets a value indicating whether [export sagittal].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [export sagittal]; otherwise, <c>false</c>.
        /// </value>
        public bool ExportSagittal { get; }

        /// <summary>
        /// Gets the minimum gv offset.
        /// </summary>
        /// <value>
        /// The minimum gv offset.
        /// </value>
        public double MinGVOffset { get; }

        /// <summary>
        /// Gets the minimum variation threshold.
        /// </summary>
        /// <value>
        /// The minimum variation threshold.
        /// </value>
        /// <remarks>
        /// In relative values from [0.0, 1.0].
        /// </remarks>
        public double MinVariationThreshold { get; }

        /// <summary>
        /// Gets a value indicating whether [render regions of interest].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [render regions of interest]; otherwise, <c>false</c>.
        /// </value>
        public bool RenderRegionsOfInterest { get; }

        /// <summary>
        /// Gets the size of the sagittal slice position.
        /// </summary>
        /// <value>
        /// The size of the sagittal slice position.
        /// </value>
        public double SagittalSlicePosition { get; }
    }
}
