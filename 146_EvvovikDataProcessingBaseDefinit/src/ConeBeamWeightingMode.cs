/*
 * Weighting modes with distinct single-bit values 1, 2, 256 and 4096.
 */
namespace Evvovik.DataProcessing.Base.Definitions
{
    public enum ConeBeamWeightingMode
    {
        WEIGHT_PARKER = 1,
        WEIGHT_WESARG = 2,
        WEIGHT_XG = 256,
        WEIGHT_COSB = 4096
    }
}
