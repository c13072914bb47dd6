/*
 * Carries one integer manifest Version, which is 0 when unset.
 */
namespace Evvovik.Api.AppServices.Latest.Types.PackageDeployment
{
    public class ManifestDto
    {
        public int Version { get; set; }
    }
}
