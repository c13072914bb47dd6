namespace Evvovik.DPEvaluation.Fda21Cfr1020.Configuration
{
    /// <summary>
    /// Represents settings for the inspection image generation, such as coronal and sagittal slice position.
    /// </summary>
    public interface IInspectionImageSettings
    {
        /// <summary>
        /// Should sagittal slice be exported in inspection image
        /// </summary>
        bool ExportSagittal { get; }
        /// <summary>
        /// Should coronal slice be exported in inspection image
        /// </summary>
        bool ExportCoronal { get; }
        /// <summary>
        /// Should original axial slice be exported in inspection image
        /// </summary>
        bool ExportAxial { get; }
        /// <summary>
        /// Position of the coronal slice for inspection image.
        /// </summary>
        double CoronalSlicePosition { get; }
        /// <summary>
        /// Position of the original axial slice for inspection image.
        /// </summary>
        double AxialSlicePosition { get; }
    }
}
