/*
 * Picks the list box template for each report list entry by its runtime type: acceptance test,
 * constancy test and show-more button view items each get their own template property, set from
 * outside.
 */
using System.Windows;
using System.Windows.Controls;
using Evvovik.DeviceManager.Internal.XrayModule.ReportList.ViewItems;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportList.Selectors
{
    class TestListBoxDataTemplateSelector: DataTemplateSelector
    {
        public DataTemplate AcceptanceTestViewItemTemplate { get; set; }
        public DataTemplate ConstancyTestViewItemTemplate { get; set; }
        public DataTemplate ShowMoreItemsButtonTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is AcceptanceTestViewItem)
            {
                return AcceptanceTestViewItemTemplate;
            }

            if (item is ConstancyTestViewItem)
            {
                return ConstancyTestViewItemTemplate;
            }

            if (item is ShowMoreButtonViewItem)
            {
                return ShowMoreItemsButtonTemplate;
            }
            // Any other item, including null, gets no template from this selector.
            return null;
        }
    }
}
