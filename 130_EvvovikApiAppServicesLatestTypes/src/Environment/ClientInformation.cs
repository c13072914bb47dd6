namespace Evvovik.Api.AppServices.Latest.Types.Environment
{
    /// <summary>
    /// Identity of the calling client as plain strings, none of which is validated here.
    /// </summary>
    public class ClientInformation
    {
        /// <summary>
        /// The client's id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The client's version
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// The name of the host on which the client is running
        /// </summary>
        public string HostName { get; set; }
    }
}
