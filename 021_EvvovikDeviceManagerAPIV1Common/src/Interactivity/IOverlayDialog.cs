namespace Evvovik.DeviceManager.API.V1.Common.Interactivity
{
    using System.ComponentModel;

    /// <summary>
    /// Defines a specific view model of an overlay
    /// that can control closing an overlay view.
    /// </summary>
    public interface IOverlayDialog : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets a value indicating whether to close the overlay view.
        /// </summary>
        bool CloseOverlay { get; set; }
    }
}
