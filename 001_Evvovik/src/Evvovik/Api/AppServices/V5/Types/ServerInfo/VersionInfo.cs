namespace Evvovik.Api.AppServices.V5.Types.ServerInfo
{
    /// <summary>
    /// Contains the version of e.g. an application
    /// </summary>
    public class VersionInfo
    {
        /// <summary>
        /// Major version of the software
        /// </summary>
        public int Major { get; set; }

        /// <summary>
        /// Minor version of the software
        /// </summary>
        public int Minor { get; set; }

        /// <summary>
        /// Build of the software or version
        /// </summary>
        public int Build { get; set; }
    }
}
