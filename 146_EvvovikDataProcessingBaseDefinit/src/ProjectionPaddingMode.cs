/*
 * Lists padding modes for projection data; members take implicit values from 0, so
 * PaddingModeConstant is 0 and CloseSlit is 19, and reordering them changes their numeric values.
 */
namespace Evvovik.DataProcessing.Base.Definitions
{
    public enum ProjectionPaddingMode
    {
        PaddingModeConstant,
        PaddingModeZeroFill,
        PaddingModeGauss,
        PaddingModeHann,
        PaddingModeHam,
        PaddingModeLinearGauss,
        PaddingModeLinearCos,
        PaddingModeCosLinear,
        PaddingModeLinear,
        PaddingModeGaussLinear,
        Positive,
        UpperHalf,
        OppositeProjectionConsolidation,
        LinearAndConstant,
        LinearAndRampUp,
        RampUp,
        None,
        Mirror,
        OpenSlit,
        CloseSlit
    }
}
