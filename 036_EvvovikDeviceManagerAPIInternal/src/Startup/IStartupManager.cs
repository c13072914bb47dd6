namespace Evvovik.DeviceManager.API.Internal.Startup
{
    /// <summary>
    /// A startup manager used to handle actions which are called during startup (and are dependant of the current device).
    /// </summary>
    public interface IStartupManager
    {
        /// <summary>
        /// Called to start StartupManager actions
        /// </summary>
        void Start();
    }
}
