/*
 * Holds a Quality double and four integer values Sx, Sy, SwX, SwY.
 */
namespace Evvovik.DataProcessing.Base.Definitions
{
    public struct CB_DiaphragmParameter
    {
        public double Quality;
        public int Sx;
        public int Sy;
        public int SwX;
        public int SwY;
    }
}
