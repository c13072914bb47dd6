/*
 * Wraps a single integer version number, which reads 0 until set.
 */
namespace Evvovik.Api.AppServices.V3.Types.PackageDeployment
{
    public class ManifestDto
    {
        private int version;

        public int Version 
		{
            get => version;
            set => version = value;
        }
    }
}
