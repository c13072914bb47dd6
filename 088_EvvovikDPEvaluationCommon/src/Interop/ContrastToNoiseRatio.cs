/*
 * Immutable value pairing a contrast-to-noise ratio with its contrast, as CalcOptimalCnr returns
 * it.
 */
namespace Evvovik.DPEvaluation.Common.Interop
{
    public struct ContrastToNoiseRatio
    {
        public ContrastToNoiseRatio(double ratio, double contrast)
        {
            this.Ratio = ratio;
            this.Contrast = contrast;
        }

        public double Ratio { get; }

        public double Contrast { get; }
    }

}
