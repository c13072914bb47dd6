namespace Evvovik.DeviceManager.API.V1.Common.Settings
{
    /// <summary>
    /// This should be implemented by settings tab pages
    /// </summary>
    public interface ISettingsView
    {
        /// <summary>
        /// The ViewModel is used to Initialize this page.
        /// The DataContext and other references will be handled by a DataFactory on Module loading.
        /// </summary>
        ISettingsViewModel ViewModel { get; }

        /// <summary>
        /// Name that is displayed as the header of the setting users control.
        /// </summary>
        string HeaderDisplayName { get; }

        /// <summary>
        /// Name that is displayed in the tree navigation menu.
        /// </summary>
        /// <remarks>If not set, HeaderDisplayName will be used instead.</remarks>
        string NavigationDisplayName { get; }

        /// <summary>
        /// Pages will be displayed in that order. Page with smaller number will be displayed before page with greater number.
        /// </summary>
        int OrderHint { get; }
    }
}
