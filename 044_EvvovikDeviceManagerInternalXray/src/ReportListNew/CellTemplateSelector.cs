/*
 * Chooses the cell template for a quality check row: IQualityCheckViewModel items get the
 * acceptance or constancy template according to IsAcceptanceTest, and anything else falls back to
 * the base selector, which returns null.
 */
using System.Windows;
using System.Windows.Controls;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportListNew
{
    internal class CellTemplateSelector : DataTemplateSelector
    {
        public DataTemplate AcceptanceTestTemplate { get; set; }
        public DataTemplate ConstancyTestTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var qualityCheckViewModel = item as IQualityCheckViewModel;
            if (qualityCheckViewModel == null)
            {
                return base.SelectTemplate(item, container);
            }

            if (qualityCheckViewModel.IsAcceptanceTest)
            {
                return AcceptanceTestTemplate;
            }

            return ConstancyTestTemplate;
        }
    }
}
