/*
 * Describes a package by name, product description and integer version; each property reads and
 * writes its private field directly, with no validation.
 */
namespace Evvovik.Api.AppServices.V4.Types.PackageDeployment
{
    public class PackageInfo
    {
        private string _packageName;

        private string _productDescription;

        /// <summary>
        /// Reads as 0 until set, since nothing assigns it at construction.
        /// </summary>
        private int _version;

        public string PackageName
        {
            get => _packageName;
            set { _packageName = value; }
        }

        public string ProductDescription
        {
            get => _productDescription;
            set { _productDescription = value; }
        }

        public int Version
        {
            get => _version;
            set
            {
                _version = value;
            }
        }
    }
}
