/*
 * Sensor kinds: None is -1, so a zero default matches no member; generic kinds start at 100.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    ///     Typedefinition of Sensortypes.
    /// </summary>
    public enum SensorType
    {
        None = -1,
        Ajat = 1,
        Hamamatsu,
        TDI,
        PCS,
        Hamamatsu2,
        Hamamatsu3,
        PanGeneric = 100,
        CephGeneric,
        
    }
}
