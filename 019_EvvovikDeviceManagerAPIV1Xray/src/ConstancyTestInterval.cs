namespace Evvovik.DeviceManager.API.V1.Xray
{
    /// <summary>
    /// Member values are day counts, so 30 and 365 can be used directly as day spans.
    /// </summary>
    public enum ConstancyTestInterval
    {
        /// <summary>
        /// Constant for: None specified.
        /// </summary>
        None = 0,

        Weekly = 7,

        /// <summary>
        /// Constant for: Monthly With 30 Days.
        /// </summary>
        Monthly = 30, 

        /// <summary>
        /// Constant for: Annually with 365 days.
        /// </summary>
        Annually = 365,

        /// <summary>
        /// Set one above Annually so it cannot collide with a real day count of 365.
        /// </summary>
        Custom = 366
    }
}
