namespace Evvovik.DeviceManager.Common.Regions
{
    /// <summary>
    /// Names of the regions the shell template declares. The overlay region has the same name as
    /// API.Internal.RegionNames.OverlayRegion, where the overlay service navigates.
    /// </summary>
    public static class RegionNames
    {
        public static string TopBarActionRegion { get; } = "TopBarActionRegion";

        public static string ContentRegion { get; } = "ContentRegion";

        public static string ModalDialogRegion { get; } = "ModalDialogRegion";

        public static string OverlayRegion { get; } = "OverlayRegion";
    }
}
