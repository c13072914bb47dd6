/*
 * SNAP150 is 257, 0x101, placing it in the second byte above XS150's 1.
 */
namespace Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions
{
    public enum AjatSensorTypeWrapper : uint
    {
        AJAT_SENSOR_UNKNOWN = 0u,
        AJAT_SENSOR_XS150 = 1u,
        AJAT_SENSOR_SNAP150 = 257u,
        AJAT_SENSOR_DUMMY = 4294967295u,
    }
}
