namespace Evvovik.Api.AppServices.Latest.Types.Device
{
    /// <summary>
    /// Key Value store to communicate various kinds of device information.
    /// </summary>
    public class UserDefinedInformation
    {
        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value { get; set; }
    }
}
