/*
 * Gives list box containers for acceptance and constancy test view items the selectable style, and
 * every other item (such as the show-more button, or null) the unselectable one; both styles are
 * set from outside.
 */
using System.Windows;
using System.Windows.Controls;
using Evvovik.DeviceManager.Internal.XrayModule.ReportList.ViewItems;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportList.Selectors
{
    class TestListBoxItemContainerStyleSelector : StyleSelector
    {
        public Style SelectableItemContainer { get; set; }
        public Style UnSelectableItemContainer { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is AcceptanceTestViewItem || item is ConstancyTestViewItem)
            {
                return SelectableItemContainer;
            }

            return UnSelectableItemContainer;
        }
    }
}
