/*
 * Two plain records that carry versions: a manifest with an integer version, and a package with a
 * name, a description and an integer version.
 */
namespace Evvovik.DeviceManager.API.V1.Xray.Types.PackageDeployment
{

    public class ManifestDto
    {
        public int Version { get; set; }

    }

    public class PackageInfo
    {
        public string PackageName { get; set; }

        public string ProductDescription { get; set; }

        public int Version { get; set; }
    }
}
