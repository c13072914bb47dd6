namespace Evvovik.DeviceManager.API.V1.Common.Layout
{
    using System.Windows;

    /// <summary>
    /// Marks a view, that it wants to be intended with the
    /// global default margin.
    /// </summary>
    public interface IMarginAware
    {
        /// <summary>
        /// Gets a value indicating whether the global default content margin shall be used.
        /// </summary>
        bool UseDefaultMargin { get; }
    }
}
