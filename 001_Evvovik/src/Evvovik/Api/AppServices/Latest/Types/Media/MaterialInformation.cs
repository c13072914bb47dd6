/*
 * Describes a material by name, attenuation at 50 keV, a mean value and an optional sigma, all
 * read-only after construction. The fields are readonly and are set only by the four-argument
 * constructor, and the properties expose no setters.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    using System.Runtime.CompilerServices;

    public class MaterialInformation
    {
        private readonly string developerReadableName;
        private readonly float attenuationAt50KeV;
        private readonly ushort mean;
        /// <summary>
        /// Nullable, so a material can be described by its mean alone with no spread.
        /// </summary>
        private readonly float? sigma;

        /// <summary>
        /// Leaves every field at its default: a null name, zero attenuation, zero mean and a null
        /// sigma.
        /// </summary>
        public MaterialInformation()
        {
        }

        public MaterialInformation(string developerReadableName, float attenuationAt50KeV, ushort mean, float? sigma)
        {
            this.developerReadableName = developerReadableName;
            this.attenuationAt50KeV = attenuationAt50KeV;
            this.mean = mean;
            this.sigma = sigma;
        }

        public string DeveloperReadableName
        {
            get
            {
                return this.developerReadableName;
            }
        }

        public float AttenuationAt50KeV
        {
            get
            {
                return this.attenuationAt50KeV;
            }
        }

        public ushort Mean
        {
            get
            {
                return this.mean;
            }
        }

        public float? Sigma
        {
            get
            {
                return this.sigma;
            }
        }
    }
}
