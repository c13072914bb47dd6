/*
 * Image sensor identifiers: NONE is 1, named sensors take 2 to 7, and generic sensors occupy 0x64
 * to 0x6D (100 to 109).
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public enum IMG_SENSOR_ID
    {
        IMG_SENSOR_ID_NONE              =0x01,  
        IMG_SENSOR_ID_AJAT_XS150        =0x02,  
        IMG_SENSOR_ID_HAMAMATSU_C11700DK44=0x03,
        IMG_SENSOR_ID_EVVOVIK_PCS        =0x04,   
        IMG_SENSOR_ID_HAMAMATSU_LVOF2316=0x05,
        IMG_SENSOR_ID_HAMAMATSU_C14400DK44=0x06,
        IMG_SENSOR_ID_HAMAMATSU_16X16      =0x07,
        /// <summary>
        /// GENERIC_n equals 100 + n - 1; for example, GENERIC_5 is 0x68, which is 104.
        /// </summary>
        IMG_SENSOR_ID_GENERIC_BASE      = 0x64,
        IMG_SENSOR_ID_GENERIC_2         = 0x65,
        IMG_SENSOR_ID_GENERIC_3         = 0x66,
        IMG_SENSOR_ID_GENERIC_4         = 0x67,
        IMG_SENSOR_ID_GENERIC_5         = 0x68,
        IMG_SENSOR_ID_GENERIC_6         = 0x69,
        IMG_SENSOR_ID_GENERIC_7         = 0x6A,
        IMG_SENSOR_ID_GENERIC_8         = 0x6B,
        IMG_SENSOR_ID_GENERIC_9         = 0x6C,
        IMG_SENSOR_ID_GENERIC_10        = 0x6D
    }  
}
