/*
 * Holds the ten axial slices made by the axial slicing step, together with a validity flag and
 * validation messages. One constructor builds a failed result from an exception and fills every
 * slice with an empty 0 by 0 slice, so none of its slices is null. The other constructor takes the
 * computed slices and derives validity from the messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Evvovik.Acquisition.Common.Utils;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Shared;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.AxialSlicing
{
    /// <summary>
    /// As a struct, a default instance has null slices, IsValid false and null ValidationMessages.
    /// </summary>
    public struct AxialSlicingResult<T> : IValidatableResult
    {
        /// <summary>
        /// A null exception would throw a NullReferenceException when its Message is read;
        /// otherwise its message becomes the single validation message.
        /// </summary>
        public AxialSlicingResult(Exception exception)
        {
            AxialNoiseAboveCenter = new VolumeSlice<T>(0, 0);
            AxialNoiseBelowCenter = new VolumeSlice<T>(0, 0);
            AxialNoiseBottom = new VolumeSlice<T>(0, 0);
            AxialUniformityAboveCenter = new VolumeSlice<T>(0, 0);
            AxialUniformityBelowCenter = new VolumeSlice<T>(0, 0);
            AxialUniformityBottom = new VolumeSlice<T>(0, 0);
            AxialCenter = new VolumeSlice<T>(0, 0);
            AxialSpatial = new VolumeSlice<T>(0, 0);
            AxialIntensity = new VolumeSlice<T>(0, 0);
            AveragedAxial = new VolumeSlice<T>(0, 0);

            IsValid = false;
            ValidationMessages = new[] { exception.Message };
        }

        /// <summary>
        /// Eight slice arguments are null-checked and throw ArgumentNullException. axial_center and
        /// axial_averaged are stored without a check.
        /// </summary>
        public AxialSlicingResult(
            [MustNotBeNull] IVolumeSlice<T> axial_noise_above_center,
            [MustNotBeNull] IVolumeSlice<T> axial_noise_below_center,
            [MustNotBeNull] IVolumeSlice<T> axial_noise_bottom,
            [MustNotBeNull] IVolumeSlice<T> axial_uni_above_center,
            [MustNotBeNull] IVolumeSlice<T> axial_uni_below_center,
            [MustNotBeNull] IVolumeSlice<T> axial_uni_bottom,
            [MustNotBeNull] IVolumeSlice<T> axial_center,
            [MustNotBeNull] IVolumeSlice<T> axial_spatial,
            [MustNotBeNull] IVolumeSlice<T> axial_intensity,
            IVolumeSlice<T> axial_averaged,
            IEnumerable<string> validationMessages = null)
        {
            AxialNoiseAboveCenter = axial_noise_above_center ?? throw new ArgumentNullException(nameof(axial_noise_above_center));
            AxialNoiseBelowCenter = axial_noise_below_center ?? throw new ArgumentNullException(nameof(axial_noise_below_center));
            AxialNoiseBottom = axial_noise_bottom ?? throw new ArgumentNullException(nameof(axial_noise_bottom));
            AxialUniformityAboveCenter = axial_uni_above_center ?? throw new ArgumentNullException(nameof(axial_uni_above_center));
            AxialUniformityBelowCenter = axial_uni_below_center ?? throw new ArgumentNullException(nameof(axial_uni_below_center));
            AxialUniformityBottom = axial_uni_bottom ?? throw new ArgumentNullException(nameof(axial_uni_bottom));
            AxialCenter = axial_center;
            AxialSpatial = axial_spatial ?? throw new ArgumentNullException(nameof(axial_spatial));
            AxialIntensity = axial_intensity ?? throw new ArgumentNullException(nameof(axial_intensity));
            AveragedAxial = axial_averaged;

            // Null or empty messages mean valid. Null gives null > 0, which is false, so IsValid
            // is true; one message gives 1 > 0, so IsValid is false.
            IsValid = !(validationMessages?.Count() > 0);
            // Null messages become an empty sequence, so results built here never expose null
            // messages.
            ValidationMessages = validationMessages ?? Enumerable.Empty<string>();
        }

        public IVolumeSlice<T> AxialNoiseAboveCenter { get; }

        public IVolumeSlice<T> AxialNoiseBelowCenter { get; }

        public IVolumeSlice<T> AxialNoiseBottom { get; }

        public IVolumeSlice<T> AxialUniformityAboveCenter { get; }

        public IVolumeSlice<T> AxialUniformityBelowCenter { get; }

        public IVolumeSlice<T> AxialUniformityBottom { get; }

        public IVolumeSlice<T> AxialCenter { get; }

        public IVolumeSlice<T> AxialSpatial { get; }

        public IVolumeSlice<T> AxialIntensity { get; }

        public IVolumeSlice<T> AveragedAxial { get; }

        public bool IsValid { get; }

        public IEnumerable<string> ValidationMessages { get; }
    }
}
