namespace Evvovik.DeviceManager.API.V1.Common.Navigation
{
    /// <summary>
    /// Provides a view interface to specify
    /// that a view object should be keep alive through navigation.
    /// </summary>
    public interface IKeepAlive
    {
        /// <summary>
        /// Gets a value indicating if the view shall be kept alive or retrieved on every visit.
        /// </summary>
        bool KeepAlive { get; }
    }
}
