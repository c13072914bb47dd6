/*
 * Pan image height choice: Default at zero or SensorHeight at one.
 */
namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
    public enum PanImageHeightMode
    {
        Default,
        SensorHeight
    }
}
