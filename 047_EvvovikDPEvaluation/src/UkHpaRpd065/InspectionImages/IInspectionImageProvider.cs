/*
 * Serializes inspection images for one exposure into a byte array, using axial and non-axial float
 * slicing results and the inspection slice positions.
 */
using Evvovik.DPEvaluation.PhantomDIN.InspectionImages;
using Evvovik.DPEvaluation.UkHpaRpd065.Configuration;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps.AxialSlicing;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps.NonAxialSlicing;
using System;

namespace Evvovik.DPEvaluation.UkHpaRpd065.InspectionImages
{
    public interface IInspectionImageProvider
    {
        /// <summary>
        /// Unlike the provider that takes a SagittalSlicingResult, this method places no struct
        /// constraint on T.
        /// </summary>
        byte[] CreateSerializedInspectionImages<T>(
            IInspectionImageExposureData<T> exposureData,
            AxialSlicingResult<float> axialSlices,
            NonAxialSlicingResult<float> nonAxialSlices,
            IInspectionSlicePositions slicePositions)
            where T : IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>;
    }
}
