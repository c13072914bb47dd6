using System;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.DIN6868.Configuration;
using Evvovik.DPEvaluation.DIN6868.Steps.AxialSlicing;
using Evvovik.DPEvaluation.PhantomDIN.InspectionImages;

namespace Evvovik.DPEvaluation.DIN6868.InspectionImages
{
    /// <summary>
    /// Provides Inspection Image.
    /// </summary>
    public interface IInspectionImageProvider
    {
        /// <summary>
        /// Creates inspection images (including iso line) for given exposure data.
        /// </summary>
        /// <param name="exposureData">Input exposure data containing volume and projection image.</param>
        /// <param name="axialSlices">Previously calculated list of volume slices.</param>
        /// <param name="slicePositions">Configurable here/in UI axial slice positions.</param>
        /// <returns>DIN Inspection image serialized in byte array (<see cref="IImageSerialization"/>).</returns>
        /// <exception cref="ArgumentNullException">All input parameters can't be null.</exception>
        /// <exception cref="ArgumentException">Thrown if Precision is neither uint16 nor float.</exception>
        byte[] CreateSerializedInspectionImages<T>(IInspectionImageExposureData<T> exposureData, AxialSlicingResult<float> axialSlices, IInspectionSlicePositions slicePositions)
            where T : IComparable, IComparable<T>, IConvertible, IEquatable<T>, IFormattable;
    }
}
