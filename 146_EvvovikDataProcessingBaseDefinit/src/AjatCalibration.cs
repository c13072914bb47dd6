/*
 * Pairs raw calibration bytes with a parameter string, at Version 1.
 */
namespace Evvovik.DataProcessing.Base.Definitions
{
    public struct AjatCalibration
    {
        public const ushort Version = 1;
        public byte[] CalibrationData;
        public string Parameter;
    }
}
