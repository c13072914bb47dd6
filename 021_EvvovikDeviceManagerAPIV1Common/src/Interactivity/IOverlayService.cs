namespace Evvovik.DeviceManager.API.V1.Common.Interactivity
{
    using System.Windows;

    using Evvovik.DeviceManager.API.V1.Common.Navigation;

    /// <summary>
    /// Provides functionality to overlay the entire window.
    /// </summary>
    /// <remarks>
    /// The content of the overlay will be stretched across
    /// the entire behind window.
    /// It is recommended to check in the constructor of the view
    /// if any other overlay is active.
    /// </remarks>
    public interface IOverlayService
    {
        /// <summary>
        /// Overlays the background window with an overlay view.
        /// </summary>
        /// <typeparam name="TOverlayView">The type of the overlay view.</typeparam>
        void ShowOverlay<TOverlayView>()
            where TOverlayView : FrameworkElement;

        /// <summary>
        /// Overlays the background window with an overlay view.
        /// </summary>
        /// <param name="navigationParameters">the navigation parameters</param>
        /// <typeparam name="TOverlayView">The type of the overlay view.</typeparam>
        void ShowOverlay<TOverlayView>(NavigationParameters navigationParameters)
            where TOverlayView : FrameworkElement;

        /// <summary>
        /// Stops any currently active overlays.
        /// </summary>
        /// <remarks>
        /// This method does nothing if no overlay is active.
        /// </remarks>
        void StopOverlay();

        /// <summary>
        /// Gets a value indicating if an overlay is active or not.
        /// </summary>
        bool IsOverlayActive { get; }
    }
}
