namespace Evvovik.DeviceManager.API.V1.Common.Navigation
{
    /// <summary>
    /// Provides global history navigation.
    /// For example to go back to the previous view or to determine if such view exists.
    /// </summary>
    public interface IGlobalNavigationJournal
    {
        /// <summary>
        /// Goes back to the previous view in history.
        /// </summary>
        /// <returns>True, if there was a view to go back, otherwise false.</returns>
        bool GoBack();

        /// <summary>
        /// Determines whether the global navigation journal can go back.
        /// </summary>
        /// <returns>True, if there is a previous view to go back, otherwise false.</returns>
        bool CanGoBack();
    }
}
