namespace Evvovik.DeviceManager.API.V1.Common.PluginServices
{
    /// <summary>
    /// Provides properties and function to report on a *.xdpx main categories.
    /// So a main category is a named group of devices which share similar
    /// behavior, operations and reports.
    /// </summary>
    public interface IMainCategory
    {
        /// <summary>
        /// Main category title showed as tab and on start screen
        /// </summary>
        string DisplayName { get; set; }

        /// <summary>
        /// Tooltip of the main category
        /// </summary>
        string DisplayDescription { get; set; }

        // <summary>
        // Group of this category; 'Administration' or 'Service'
        // </summary>
        string CategoryGroup { get; set; }

        /// <summary>
        /// Icon for main category
        /// </summary>
        string IconResourceKey { get; set; }

        /// <summary>
        /// Order hint of categories
        /// </summary>
        int OrderHint { get; set; }

        /// <summary>
        /// Needs PRIRAVEX-Service for (*.xdpx)
        /// </summary>
        bool RequiresServiceMode { get; set; }

        /// <summary>
        /// Executes this main category.
        /// </summary>
        /// <remarks>
        /// 0.b not called from UI thread
        /// 1. The call of Ctor will be on UI thread
        /// 2. Now call tabItem.Content.DataContext is null (not yet set)
        /// 3. call ExecuteMainCategory() is (!!!) on NO-UI thread in an XdpxContol
        /// 4. call tabItem.Content.DataContext is still null
        /// 5. tabItem.Content.DataContext is set and Loaded on UI thread
        /// 6. then IDeviceManagerTab.OnExecuteMainCategory will be called
        /// </remarks>
        void ExecuteMainCategory();
    }
}
