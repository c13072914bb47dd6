/*
 * Exposes several axial Z positions as a double array.
 */
namespace Evvovik.DPEvaluation.UkHpaRpd065.Configuration
{
    public interface IAxialSlicePositions
    {
        double[] MultipleAxialPositionsZ { get; }
    }
}
