/*
 * Describes a package by name, product description and integer version.
 */
namespace Evvovik.Api.AppServices.Latest.Types.PackageDeployment
{
    public class PackageInfo
    {
        public string PackageName { get; set; }
        public string ProductDescription { get; set; }
        public int Version { get; set; }
    }
}
