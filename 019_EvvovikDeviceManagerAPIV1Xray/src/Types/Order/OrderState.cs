namespace Evvovik.DeviceManager.API.V1.Xray.Types.Order
{
    /// <summary>
    /// Enumeration of possible order states.
    /// </summary>
    public enum OrderState
    {

        /// <summary>
        /// The order is just scheduled, but not yet ready for execution.
        /// </summary>
        scheduled,

        /// <summary>
        /// The order is in its final state and ready to use for execution.
        /// </summary>
        accepted,

        /// <summary>
        /// The order execution has been started, yet not completed.
        /// </summary>
        inProgress,

        /// <summary>
        /// The order was created and configures the X-ray part, the result volume has been created and is ready to use.
        /// </summary>
        completed
    }
}
