using System.Windows.Media;

namespace Evvovik.DeviceManager.API.Internal.Regions
{
    /// <summary>
    /// Interface for classes/views that need to access the TabViewModel properties that is hosting them.
    /// </summary>
    public interface IViewHostedInTabControlAware
    {
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Gets or sets the preview image.
        /// </summary>
        ImageSource PreviewImage { get; set; }
    }
}
