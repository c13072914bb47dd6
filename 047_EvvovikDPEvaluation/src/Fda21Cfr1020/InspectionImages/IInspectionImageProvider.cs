using Evvovik.DPEvaluation.Fda21Cfr1020.Steps;
using Evvovik.DPEvaluation.PhantomDIN.InspectionImages;
using Evvovik.DPEvaluation.Fda21Cfr1020.Configuration;
using Evvovik.DPEvaluation.PhantomEvvovik.Steps.SagittalSlicing;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.InspectionImages
{
    /// <summary>
    /// Provides inspection image for 21CFR.
    /// </summary>
    public interface IInspectionImageProvider
    {
        /// <summary>
        /// Creates inspection image (sagittal and coronal slices and contrast/noise texts) for given exposure data.
        /// </summary>
        /// <param name="exposureData">Input exposure data containing volume and projection image.</param>
        /// <param name="slices">Sagittal and coronal slice for inspection image.</param>
        /// <param name="settings">Inspection image settings.</param>
        /// <returns>FDA 21 CFR 1020 Inspection Image serialized in byte array (<see cref="IImageSerialization"/>).</returns>
        byte[] CreateSerializedInspectionImages(ExposureData exposureData, SagittalSlicingResult slices, IInspectionImageSettings settings);
    }
}
