namespace Evvovik.DeviceManager.API.V1.Common.WebView
{
    /// <summary>
    /// Represents an HTTP header item.
    /// </summary>
    public class RequestHeader
    {
        /// <summary>
        /// Gets a shared empty instance of the <see cref="RequestHeader"/> class.
        /// </summary>
        public static RequestHeader Empty { get; } = new RequestHeader();

        /// <summary>
        /// Gets or sets the key of an HTTP header item.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the value of an HTTP header item.
        /// </summary>
        public string Value { get; set; }
    }
}
