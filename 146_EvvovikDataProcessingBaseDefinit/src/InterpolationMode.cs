/*
 * NEAREST_NEIGHBOUR is 1 and LINEAR is 2; no member is 0.
 */
namespace Evvovik.DataProcessing.Base.Definitions
{
    public enum InterpolationMode
    {
        NEAREST_NEIGHBOUR = 1,
        LINEAR = 2
    }
}
