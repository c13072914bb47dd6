/*
 * Cuts one sagittal and one coronal slice through a volume, at positions taken from an ROI kernel
 * plus an offset, and returns them as a NonAxialSlicingResult<float>. Exceptions are logged and
 * turned into a failed result.
 */
using System;

using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.PhantomDIN.InspectionImages;
using Evvovik.DPEvaluation.PhantomDIN.Steps.SlicingAlgorithms;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.NonAxialSlicing
{
    public sealed class NonAxialSlicingStep : INonAxialSlicingStep
    {
        /// <summary>
        /// Only the volume slicing and logger arguments are kept; each defaults to a new instance.
        /// </summary>
        public NonAxialSlicingStep(
            IAxialSlicingAlgorithm slicingAlgorithm = null,
            IVolumeSlicing volumeSlicing = null,
            ILoggingService<NonAxialSlicingStep> log = null)
        {
            Log = log ?? new LoggingService<NonAxialSlicingStep>();

            VolumeSlicer = volumeSlicing ?? new VolumeSlicing();
        }

        private ILoggingService<NonAxialSlicingStep> Log { get; }

        private IVolumeSlicing VolumeSlicer { get; }

        public NonAxialSlicingResult<float> ComputeVolumeSlices<T>(
            IVolume<T> volume,
            RoiBaseClass kernel,
            double offset)
            where T : IComparable, IComparable<T>, IConvertible, IEquatable<T>, IFormattable
        {
            try
            {
                // A null kernel is replaced by an ROI built from four zeros, so slicing continues
                // instead of failing.
                if (kernel == null)
                {
                    kernel = new RoiBaseClass(0d, 0d, 0d, 0d);
                }

                var slice_x = VolumeSlicer.CreateSagittalSlice(volume, kernel.XPosMM + offset);
                // The coronal position is YPosMM + offset - Origin[0] + Origin[1]. For example, Y
                // 10, offset 2 and origins 5 and 3 give 10.
                var slice_z = VolumeSlicer.CreateCoronalSlice(volume, (kernel.YPosMM + offset) - volume.Origin[0] + volume.Origin[1]);

                return new NonAxialSlicingResult<float>(slice_x, slice_z);
            }
            catch (Exception exc)
            {
                Log.Error(exc, $"Unexpected exception computing the axial slices: " + exc.Message);
                return new NonAxialSlicingResult<float>(exc);
            }
        }
    }
}
