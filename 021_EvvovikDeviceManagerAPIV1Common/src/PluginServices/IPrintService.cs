namespace Evvovik.DeviceManager.API.V1.Common.PluginServices
{
    using System.Windows;

    /// <summary>
    /// Allow access to the print service for the universal document reader and plugins
    /// </summary>
    public interface IPrintService
    {
        /// <summary>
        /// Opens the print dialog for the framework element specified
        /// </summary>
        /// <param name="element">Element to print</param>
        /// <param name="isFitToPage">Scale the element so it fits on exactly one page</param>
        /// <param name="description">Job description</param>
        void PrintFrameworkElement(FrameworkElement element, bool isFitToPage, string description);
    }
}
