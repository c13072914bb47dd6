/*
 * Carries the sagittal and coronal slices from the non-axial slicing step, plus a validity flag
 * and messages. The exception constructor sets both slices to empty 0 by 0 slices and marks the
 * result invalid, using the exception's message.
 */
using System;
using System.Linq;

using Evvovik.Acquisition.Common.Utils;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Shared;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.NonAxialSlicing
{
    public struct NonAxialSlicingResult<T> : IValidatableResult
    {
        public NonAxialSlicingResult(Exception exception)
        {
            Spatial_Sagittal = new VolumeSlice<T>(0, 0);
            Spatial_Coronal = new VolumeSlice<T>(0, 0);

            IsValid = false;
            ValidationMessages = new[] { exception.Message };
        }

        /// <summary>
        /// Both slices are required and throw ArgumentNullException when null. As in the axial
        /// result, null or empty messages mean valid.
        /// </summary>
        public NonAxialSlicingResult(
            [MustNotBeNull] IVolumeSlice<T> axial_spatial_sagittal,
            [MustNotBeNull] IVolumeSlice<T> axial_spatial_coronal,
            System.Collections.Generic.IEnumerable<string> validationMessages = null)
        {
            Spatial_Sagittal = axial_spatial_sagittal ?? throw new ArgumentNullException(nameof(axial_spatial_sagittal));
            Spatial_Coronal = axial_spatial_coronal ?? throw new ArgumentNullException(nameof(axial_spatial_coronal));

            IsValid = !(validationMessages?.Count() > 0);
            ValidationMessages = validationMessages ?? System.Linq.Enumerable.Empty<string>();
        }

        public IVolumeSlice<T> Spatial_Sagittal { get; }

        public IVolumeSlice<T> Spatial_Coronal { get; }

        public bool IsValid { get; }

        public System.Collections.Generic.IEnumerable<string> ValidationMessages { get; }
    }
}
