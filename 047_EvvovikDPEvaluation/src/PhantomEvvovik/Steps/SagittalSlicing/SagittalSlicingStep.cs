namespace Evvovik.DPEvaluation.PhantomEvvovik.Steps.SagittalSlicing
{
    using System;

    using global::Evvovik.Acquisition.Common.Defines.Media;
    using global::Evvovik.DataProcessing.Base.DataTypes;
    using global::Evvovik.DataProcessing.Base.Interfaces;
    using global::Evvovik.DPEvaluation.Common.Logging;


    /// <summary>
    /// Implements the <see cref="ISagittalSlicingStep"/> interface
    /// </summary>
    public sealed class SagittalSlicingStep : ISagittalSlicingStep
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SagittalSlicingStep"/> class.
        /// </summary>
        /// <param name="log">The log.</param>
        public SagittalSlicingStep(ILoggingService<SagittalSlicingStep> log = null)
        {
            this.Log = log ?? new LoggingService<SagittalSlicingStep>();
        }

        /// <summary>
        /// Gets the log.
        /// </summary>
        /// <value>
        /// The log.
        /// </value>
        private ILoggingService<SagittalSlicingStep> Log { get; }

        /// <summary>
        /// Computes the center sagittal slice.
        /// </summary>
        /// <param name="volume">The volume.</param>
        /// <param name="slicePosition">The slice position.</param>
        /// <returns>The slices result.</returns>
        public SagittalSlicingResult ComputeSagittalSlice<T>(IVolume<T> volume, double slicePosition)
        {
            try
            {
                // The slice index is the relative position times VolSizeY, the axis a sagittal
                // slice is fixed on, truncated. For example, 0.4 × 256 = 102.4 gives 102.
                var slice = volume.GetSlice((int)(slicePosition * volume.VolSizeY), VolumeSliceOrientation.Sagittal);
                IVolumeSlice<float> flSlice;
                // Float slices are used as they are, and other pixel types are converted, so the
                // result always holds a float slice.
                if (slice is IVolumeSlice<float> casted)
                {
                    flSlice = casted;
                }
                else
                {
                    flSlice = (VolumeSlice<float>)ImageGenericConverter.ConvertImage<T, float>(slice);
                }

                return new SagittalSlicingResult(flSlice);
            }
            catch (Exception exception)
            {
                // Errors are logged and returned as an invalid result instead of being thrown.
                this.Log.Error(exception, "Unexpected exception computing the sagittal volume slice: " + exception.Message);
                return new SagittalSlicingResult(exception);
            }
        }
    }
}
