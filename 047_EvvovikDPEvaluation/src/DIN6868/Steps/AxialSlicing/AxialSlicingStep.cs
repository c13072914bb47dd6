/*
 * Cuts the input volume into the axial slices needed downstream. A plain slicing algorithm
 * produces the raw and homogeneity slices, and an averaging algorithm produces the averaged slice.
 * All three calls share the structure offset along z; the raw and averaged slices also share a z
 * position. Failures are logged and returned as an invalid result.
 */
using System;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.PhantomDIN.Steps.SlicingAlgorithms;

namespace Evvovik.DPEvaluation.DIN6868.Steps.AxialSlicing
{
    public sealed class AxialSlicingStep : IAxialSlicingStep
    {
        /// <summary>
        /// A null algorithm or logger falls back to the default implementation.
        /// </summary>
        public AxialSlicingStep(
            IAxialSlicingAlgorithm slicingAlgorithm = null,
            IAveragedAxialSlicingAlgorithm averagedSlicingAlgorithm = null,
            ILoggingService<AxialSlicingStep> log = null)
        {
            AveragedSlicingAlgorithm = averagedSlicingAlgorithm ?? new AveragedAxialSlicingAlgorithm();
            Log = log ?? new LoggingService<AxialSlicingStep>();
            SlicingAlgorithm = slicingAlgorithm ?? new AxialSlicingAlgorithm();
        }

        private IAveragedAxialSlicingAlgorithm AveragedSlicingAlgorithm { get; }
        private ILoggingService<AxialSlicingStep> Log { get; }
        private IAxialSlicingAlgorithm SlicingAlgorithm { get; }

        /// <summary>
        /// Accepts any voxel type T, but the slicing algorithms yield float slices whatever T is.
        /// </summary>
        public AxialSlicingResult<float> ComputeAxialVolumeSlices<T>(
            IVolume<T> volume, double structureOffsetZ, double positionZ, double homogeneityPositionZ)
            where T : IComparable, IComparable<T>, IConvertible, IEquatable<T>, IFormattable
        {
            try
            {
                var rawSlice = SlicingAlgorithm.CreateSlice(volume, positionZ, structureOffsetZ);
                var averagedSlice = AveragedSlicingAlgorithm.CreateSlice(volume, positionZ, structureOffsetZ);
                // Uses the same raw algorithm, but at the homogeneity z position.
                var homogeneitySlice = SlicingAlgorithm.CreateSlice(volume, homogeneityPositionZ, structureOffsetZ);

                return new AxialSlicingResult<float>(rawSlice, averagedSlice, homogeneitySlice);
            }
            catch (Exception exception)
            {
                Log.Error(exception, $"Unexpected exception computing the axial slices: {exception.Message}");
                return new AxialSlicingResult<float>(exception);
            }
        }
    }
}
