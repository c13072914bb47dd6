/*
 * Holds a three-part version number: major, minor and build.
 */
namespace Evvovik.Api.AppServices.V4.Types.ServerInfo
{
    public class VersionInfo
    {
        public int Major { get; set; }

        public int Minor { get; set; }

        public int Build { get; set; }
    }
}
