namespace Evvovik.Api.AppServices.Latest.Types.ServerInfo
{
    /// <summary>
    /// Contains the version of e.g. an application
    /// </summary>
    public class VersionInfo
    {
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Build { get; set; }
    }
}
