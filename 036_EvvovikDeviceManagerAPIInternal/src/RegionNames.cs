namespace Evvovik.DeviceManager.API.Internal
{
    /// <summary>
    /// Provides a common region names registration that must be used by regions and scoped navigation serice.
    /// Regions that are registrated under a name may or may not be loaded at the moment. Name registration is independent from activation, this is all the same.
    /// If a name is registered in the prism regionmanager, the target can be loaded by using the scoped navigation service.
    /// This is useful, because the scoped navigation service decouples from Prism.Regionmanager and makes the code not only shorter, but also independent
    /// from the concrete implementation.
    /// </summary>
    public class RegionNames
    {
        /// <summary>
        /// Region name of the phase bar.
        /// </summary>
        public static string PhasebarRegion { get; } = "PhasebarRegion";

        /// <summary>
        /// Region name of the menu bar.
        /// </summary>
        public static string MenubarRegion { get; } = "MenubarRegion";

        /// <summary>
        /// Region name of a workspace.
        /// </summary>
        public static string WorkspaceRegion { get; } = "WorkspaceRegion";

        /// <summary>
        /// Region name for image display e.g. patient view on intraoral devices.
        /// </summary>
        public static string DeviceDisplayRegion { get; } = "DeviceDisplayRegion";

        /// <summary>
        /// Region name for the substeps workflow in a step. E.g. like export that has substeps.
        /// </summary>
        public static string SubPhasebarRegion { get; } = "SubPhaseBarRegion";

        /// <summary>
        /// Region name for overlay views like quality report xml export or birghness contrast.
        /// </summary>
        public static string OverlayRegion { get; } = "OverlayRegion";
    }
}
