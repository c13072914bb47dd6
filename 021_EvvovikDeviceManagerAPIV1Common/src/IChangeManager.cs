namespace Evvovik.DeviceManager.API.V1.Common
{
    /// <summary>
    /// <see cref="IChangeManager"/> specifies the contract for view models that manage changes in the UI (like hide/show buttons etc.)
    /// </summary>
    public interface IChangeManager
    {
        /// <summary>
        /// marks the view model that unsaved changes exist
        /// the implementing viewmodel should also trigger the ViewModel_PropertyChanged event, so update the UI
        /// </summary>
        bool UnsavedChanges { get; set; }

        /// <summary>
        /// Method is called when changing the MainScreen to check whether there are unsaved changes left for the current viewmodel
        /// This method can display a message box etc. to inform the user about that he needs to save his changes
        /// </summary>
        bool IsOkayToLeave();
    }
}
