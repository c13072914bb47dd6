/*
 * Stores a package name, product description and integer version as unchecked settable properties,
 * so the name and description start as null and the version starts at 0.
 */
namespace Evvovik.Api.AppServices.V3.Types.PackageDeployment
{
    /// <summary>
    /// Defines the meta object for a package deployment
    /// </summary>
    public class PackageInfo
    {

        private string packageName;

        public string PackageName
		{
            get => packageName;
            set => packageName = value;
        }

        private string productDescription;

        public string ProductDescription
		{
            get => productDescription;
            set => productDescription = value;
        }

        private int version;

        public int Version
		{
            get => version;
            set => version = value;
        }
    }
}
