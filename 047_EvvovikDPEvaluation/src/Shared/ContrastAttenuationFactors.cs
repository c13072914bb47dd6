/*
 * Read-only pair of attenuation factors for Pa6 and Pom, passed to the native contrast-scale and
 * noise calculations.
 */
namespace Evvovik.DPEvaluation.Shared
{
    public struct ContrastAttenuationFactors
    {
        public ContrastAttenuationFactors(double pa6, double pom)
        {
            Pa6 = pa6;
            Pom = pom;
        }

        public double Pa6 { get; }

        public double Pom { get; }
    }
}
