namespace Evvovik.DeviceManager.API.V1.Common.Navigation
{
    /// <summary>
    /// Provides a means for views to give insights about
    /// if it should be persisted in the navigation history.
    /// </summary>
    public interface IJournalAware
    {
        /// <summary>
        /// Determines whether a navigated view should be persisted in the navigation history.
        /// </summary>
        /// <returns>True, if the view should be persisted, otherwise false.</returns>
        bool PersistInHistory();
    }
}
