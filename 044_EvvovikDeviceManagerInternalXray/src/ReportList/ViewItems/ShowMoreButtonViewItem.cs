/*
 * A list entry for the show-more button, carrying how many reports are shown out of how many
 * exist. It calls the base constructor with ReportViewType.Report and null.
 */
using Evvovik.DeviceManager.XrayModule.Resources.Properties;

namespace Evvovik.DeviceManager.Internal.XrayModule.ReportList.ViewItems
{
    public class ShowMoreButtonViewItem: BaseTestViewItem
    {
        public ShowMoreButtonViewItem():base(ReportViewType.Report, null)
        {
            
        }

        public ShowMoreButtonViewItem(int numberOfDisplayedItems, int numberOfAllItems):this()
        {
            NumberOfDisplayedItems = numberOfDisplayedItems;
            NumberOfAllItems = numberOfAllItems;
        }

        public int NumberOfDisplayedItems { get;  }
        public int NumberOfAllItems { get;  }

        /// <summary>
        /// Shown only while some items are hidden: 20 of 35 shows it, while 35 of 35 or the
        /// parameterless constructor's 0 of 0 hides it.
        /// </summary>
        public bool IsButtonVisible => NumberOfDisplayedItems < NumberOfAllItems;

        /// <summary>
        /// The resource format string receives the displayed count as argument 0 and the total as
        /// argument 1.
        /// </summary>
        public string DisplayValue => string.Format(Resources.ReportList_ShowingXReports, NumberOfDisplayedItems,
            NumberOfAllItems);

        public override string ToString()
        {
            return $"ShowMoreButtonViewItem | Visible Items: {NumberOfDisplayedItems} | All Items: {NumberOfAllItems}";
        }
    }
}
