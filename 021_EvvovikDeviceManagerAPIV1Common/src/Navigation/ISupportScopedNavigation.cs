namespace Evvovik.DeviceManager.API.V1.Common.Navigation
{
    /// <summary>
    /// Interface which has to be supported by roots to initialize scoped navigation.
    /// </summary>
    public interface ISupportScopedNavigation
    {
        /// <summary>
        /// If true, a new navigation region will be created.
        /// </summary>
        bool CreateScopedNavigationRegion { get; set; }

        /// <summary>
        /// Interface of service used to navigate within new region.
        /// </summary>
        IScopedNavigationService ScopedNavigationService { get; set; }
    }
}
