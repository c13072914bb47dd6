using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Evvovik.DeviceManager.Common.Controls.ReportEditor
{
    /// <summary>
    ///     Is used to switch between buttons of the full-screen-toggle-button.
    /// </summary>
    internal class FullScreenToggleButtonTemplateSelector : DataTemplateSelector
    {
        public DataTemplate FitPageTemplate { get; set; }

        public DataTemplate FitWidthTemplate { get; set; }

        /// <summary>
        ///     Can select templates based on past parameters.
        /// </summary>
        /// <param name="item">
        ///     The <see langword="data object" /> to evaluate.
        /// </param>
        /// <param name="container">
        ///     The data-bound object.
        /// </param>
        /// <returns>
        ///     Returns a data template object.
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // In the designer an empty template is returned, so the bool cast below never runs
            // against design-time data.
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                return new DataTemplate();

            // The item must be a boxed bool: true shows the fit-page button, false the fit-width
            // one.
            if ((bool) item) return FitPageTemplate;

            return FitWidthTemplate;
        }
    }
}
