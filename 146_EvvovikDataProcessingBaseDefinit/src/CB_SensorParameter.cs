/*
 * Holds a Quality double plus four integer delta values, all zero by default.
 */
namespace Evvovik.DataProcessing.Base.Definitions
{
    public struct CB_SensorParameter
    {
        public double Quality;
        public int DeltaTurnUnitOffset;
        public int DeltaCirculationOffset;
        public int DeltaDX;
        public int DeltaDY;
    }
}
