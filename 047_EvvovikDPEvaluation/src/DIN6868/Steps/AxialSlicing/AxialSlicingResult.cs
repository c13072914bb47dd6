/*
 * Carries the three axial slices produced by slicing (raw, averaged and the one at the homogeneity
 * position) along with a validity flag and messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Shared;

namespace Evvovik.DPEvaluation.DIN6868.Steps.AxialSlicing
{
    /// <summary>
    /// Because this is a struct, a default instance has null slices and IsValid false, a state that
    /// neither constructor produces.
    /// </summary>
    public struct AxialSlicingResult<T> : IValidatableResult
    {
        public AxialSlicingResult(Exception exception)
        {
            // On failure each slice is 0 by 0, so readers get non-null slices that hold no data.
            Axial = new VolumeSlice<T>(0, 0);
            AveragedAxial = new VolumeSlice<T>(0, 0);
            HomogeneityAxial = new VolumeSlice<T>(0,0);
            IsValid = false;
            ValidationMessages = new List<string> {exception.Message};
        }

        public AxialSlicingResult(IVolumeSlice<T> axial,
            IVolumeSlice<T> averagedAxial,
            IVolumeSlice<T> homogeneityAxial,
            IEnumerable<string> validationMessages = null)
        {
            Axial = axial ?? throw new ArgumentNullException(nameof(axial));
            AveragedAxial = averagedAxial ?? throw new ArgumentNullException(nameof(averagedAxial));
            HomogeneityAxial = homogeneityAxial ?? throw new ArgumentNullException(nameof(homogeneityAxial));
            // No messages, or a null list, means valid.
            IsValid = !(validationMessages?.Count() > 0);
            ValidationMessages = validationMessages ?? Enumerable.Empty<string>();
        }

        public IVolumeSlice<T> Axial { get; }
        public IVolumeSlice<T> AveragedAxial { get; }
        public IVolumeSlice<T> HomogeneityAxial { get; }
        public bool IsValid { get; }
        public IEnumerable<string> ValidationMessages { get; }
    }
}
