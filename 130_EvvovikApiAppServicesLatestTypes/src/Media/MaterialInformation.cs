/*
 * Describes one material by name, attenuation at 50 keV, mean and optional sigma.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class MaterialInformation
    {
        /// <summary>
        /// Leaves all four properties at their defaults; because they are get-only, code can give
        /// them values only through the constructor below.
        /// </summary>
        public MaterialInformation()
        {
        }
        public MaterialInformation(string developerReadableName, float attenuationAt50KeV, ushort mean, float? sigma)
        {
            DeveloperReadableName = developerReadableName;
            AttenuationAt50KeV = attenuationAt50KeV;
            Mean = mean;
            Sigma = sigma;
        }

        public string DeveloperReadableName { get; }
        public float AttenuationAt50KeV { get; }
        public ushort Mean { get; }
        public float? Sigma { get; }
    }
}
