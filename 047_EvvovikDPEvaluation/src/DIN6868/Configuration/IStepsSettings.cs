namespace Evvovik.DPEvaluation.DIN6868.Configuration
{
    /// <summary>
    /// Represents settings (and values) of the DIN steps.
    /// </summary>
    public interface IStepsSettings
    {
        /// <summary>
        /// Overall tube-detector distance (z1 + z2) [mm].
        /// </summary>
        double FocusDetectorDistance { get; }
        /// <summary>
        /// Distance between focus and rotation center (z1) [mm].
        /// </summary>
        double FocusRotationCenterDistance { get; }
        /// <summary>
        /// Modulation transfer function threshold.
        /// </summary>
        double MtfThreshold { get; }
        /// <summary>
        /// Horizontal detector radiated field width [cm].
        /// </summary>
        double RadiatedDetectorWidth { get; }
        /// <summary>
        /// Renders Regions of interest for evaluation debugging.
        /// </summary>
        bool RenderRegionsOfInterest { get; }
        /// <summary>
        /// Axial slice positions.
        /// </summary>
        IAxialSlicePositions SlicePositions { get; }
        /// <summary>
        /// Volume size dependant settings.
        /// </summary>
        IVolumeSizeDependantSettings VolumeSizeDependant { get; }
        /// <summary>
        /// Use the lower edge in ROI detection.
        /// </summary>
        bool UseLowerEdge { get; }
        /// <summary>
        /// Should horizontal length measurements be allowed?
        /// </summary>
        bool AllowHorizontalLengthMeasurement { get; }
    }
}
