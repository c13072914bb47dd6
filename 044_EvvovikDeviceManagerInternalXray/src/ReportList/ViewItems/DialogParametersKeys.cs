namespace Evvovik.DeviceManager.Internal.XrayModule.ReportList.ViewItems
{
    /// <summary>
    /// Class defining keys used for interaction purposes.
    /// </summary>
    internal class DialogParametersKeys
    {
        /// <summary>
        /// Keys under which dialog parameters carry selected items and the report view item.
        /// </summary>
        public const string SELECTEDITEMS_KEY = "SelectedItems";
        public const string REPORTVIEWITEM_KEY = "ReportViewItem";
    }

}
