/*
 * Turns one exposure, its sagittal slicing result and the inspection image settings into one
 * serialized byte array.
 */
using Evvovik.DPEvaluation.PhantomEvvovik.Steps.SagittalSlicing;
using Evvovik.DPEvaluation.Evvovik.Configuration;
using System;

namespace Evvovik.DPEvaluation.Evvovik.InspectionImages
{
    public interface IInspectionImageProvider
    {
        /// <summary>
        /// The struct constraint requires T to be a non-nullable value type, which
        /// IEvvovikSteps.Execute does not require.
        /// </summary>
        byte[] CreateSerializedInspectionImages<T>(
            ExposureData<T> exposureData,
            SagittalSlicingResult slices,
            IInspectionImageSettings settings)
            where T : struct, IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>;
    }
}
