/*
 * Cuts a set of axial slices from a volume at Z offsets relative to a structure offset and returns
 * them as an AxialSlicingResult<float>. The plain slicing algorithm produces nine slices, and the
 * averaged algorithm produces one more. Any exception is logged and turned into a failed result
 * instead of propagating.
 */
using System;

using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.PhantomDIN.InspectionImages;
using Evvovik.DPEvaluation.PhantomDIN.Steps.SlicingAlgorithms;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.AxialSlicing
{
    public sealed class AxialSlicingStep : IAxialSlicingStep
    {
        /// <summary>
        /// Each dependency defaults to a new concrete instance when not injected.
        /// </summary>
        public AxialSlicingStep(
            IAxialSlicingAlgorithm slicingAlgorithm = null,
            IAveragedAxialSlicingAlgorithm averagedSlicingAlgorithm = null,
            IVolumeSlicing volumeSlicing = null,
            ILoggingService<AxialSlicingStep> log = null)
        {
            AveragedSlicingAlgorithm = averagedSlicingAlgorithm ?? new AveragedAxialSlicingAlgorithm();
            Log = log ?? new LoggingService<AxialSlicingStep>();
            SlicingAlgorithm = slicingAlgorithm ?? new AxialSlicingAlgorithm();
            VolumeSlicer = volumeSlicing ?? new VolumeSlicing();
        }

        private IAveragedAxialSlicingAlgorithm AveragedSlicingAlgorithm { get; }

        private ILoggingService<AxialSlicingStep> Log { get; }

        private IAxialSlicingAlgorithm SlicingAlgorithm { get; }

        private IVolumeSlicing VolumeSlicer { get; }

        /// <summary>
        /// noiseOffsetsZ must hold at least three entries, read as above-center, below-center and
        /// bottom. A shorter array throws IndexOutOfRangeException and a null array throws
        /// NullReferenceException; the catch turns both into a failed result.
        /// </summary>
        public AxialSlicingResult<float> ComputeAxialVolumeSlices<T>(
                IVolume<T> volume,
                double structureOffsetZ,
                double[] noiseOffsetsZ)
                where T : IComparable, IComparable<T>, IConvertible, IEquatable<T>, IFormattable
        {
            try
            {
                var slice_noise_above_center = SlicingAlgorithm.CreateSlice(volume, noiseOffsetsZ[0], structureOffsetZ);
                var slice_noise_below_center = SlicingAlgorithm.CreateSlice(volume, noiseOffsetsZ[1], structureOffsetZ);
                var slice_noise_bottom = SlicingAlgorithm.CreateSlice(volume, noiseOffsetsZ[2], structureOffsetZ);

                // The uniformity slices are requested with the same three offsets as the noise
                // slices.
                var slice_uni_above_center = SlicingAlgorithm.CreateSlice(volume, noiseOffsetsZ[0], structureOffsetZ);
                var slice_uni_below_center = SlicingAlgorithm.CreateSlice(volume, noiseOffsetsZ[1], structureOffsetZ);
                var slice_uni_bottom = SlicingAlgorithm.CreateSlice(volume, noiseOffsetsZ[2], structureOffsetZ);

                // Offset 0 requests the slice at the structure offset itself; the center, spatial
                // and intensity slices all use this same request.
                var phantom_center = SlicingAlgorithm.CreateSlice(volume, 0, structureOffsetZ);
                var phantom_spatial = SlicingAlgorithm.CreateSlice(volume, 0, structureOffsetZ);
                var phantom_intensity = SlicingAlgorithm.CreateSlice(volume, 0, structureOffsetZ);

                // Only this slice comes from the averaged algorithm, using the same offset-0
                // request.
                var slice_averaged = AveragedSlicingAlgorithm.CreateSlice(volume, 0, structureOffsetZ);

                return new AxialSlicingResult<float>(
                    slice_noise_above_center,
                    slice_noise_below_center,
                    slice_noise_bottom,
                    slice_uni_above_center,
                    slice_uni_below_center,
                    slice_uni_bottom,
                    phantom_center,
                    phantom_spatial,
                    phantom_intensity,
                    slice_averaged);
            }
            catch (Exception exc)
            {
                // Because every exception is caught here, callers must check IsValid rather than
                // expect a throw.
                Log.Error(exc, $"Unexpected exception computing the axial slices: " + exc.Message);
                return new AxialSlicingResult<float>(exc);
            }
        }
    }
}
