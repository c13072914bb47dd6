namespace Evvovik.Api.AppServices.CommonTypes
{
    /// <summary>
    /// Member names are lower camel case and values follow declaration order from zero, so an unset
    /// state reads as available; reordering changes serialized numeric values.
    /// </summary>
    public enum DeviceState
    {
        /// <summary>
        /// The device is available and ready for use.
        /// </summary>
        available,

        /// <summary>
        /// There is an error. Maybe it is turned off.
        /// </summary>
        error,

        /// <summary>
        /// An acquisition is in progress.
        /// </summary>
        inProgress,

        /// <summary>
        /// The sensor is in a state of isolation which will deactivate all sensor related imaging if it is configured to do so.
        /// </summary>
        rescue,

        /// <summary>
        /// The device exists but is unavailable. It is probably bound to another client.
        /// </summary>
        unavailable,
    }
}
