/*
 * Vendor and device identifiers whose XmlEnum attributes fix the text XmlSerializer writes and
 * reads; changing such a string changes which XML text the member matches, while changing a
 * numeric value leaves the XML text alone.
 */
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    public enum VendorDeviceID
    {
        /// <summary>
        /// Each XmlEnum text here is the value's low byte as eight binary digits, for example 0x21
        /// gives 00100001.
        /// </summary>
        [XmlEnum("00000001")]
        SENSOR_NONE = 0x00000001,

        /// <summary>
        /// AJAT, HAMAMATSU and EVVOVIK have no XmlEnum, so XML uses their member names.
        /// </summary>
        AJAT = 0x10,
        HAMAMATSU = 0x20,
        EVVOVIK = 0x40,

        [XmlEnum("00010001")]
        AJAT_XS150 = 0x00000011,

        [XmlEnum("00100001")]
        HAMAMATSU_11700DK = 0x00000021,

        [XmlEnum("00100010")]
        HAMAMATSU_14402DK = 0x00000022,

        [XmlEnum("00100011")]
        HAMAMATSU_14400DK = 0x00000023,

        [XmlEnum("01000001")]
        EVVOVIK_SPCS = 0x00000041,

        [XmlEnum("01000010")]
        EVVOVIK_Theraview = 0x00000042,

        [XmlEnum("01000011")]
        OC_CONUS_TWIN = 0x00000043,

        [XmlEnum("00100100")]
        Rvg3000 = 0x00000024,

        [XmlEnum("00100101")]
        Viso = 0x00000025,

        [XmlEnum("00100110")]
        Viso_EagleEye = 0x00000026,

        [XmlEnum("01110001")]
        HPCS_PAN = 0x00000071,
        
        [XmlEnum("01110010")]
        HPCS_CEPH = 0x00000072,

        /// <summary>
        /// AsterixY2K and LaborDetector also lack XmlEnum, so they serialize by member name.
        /// </summary>
        AsterixY2K = 0x00000081,
        LaborDetector = 0x00000091,
        /// <summary>
        /// UNKNOWN breaks the binary pattern: its text is the value as eight hex digits.
        /// </summary>
        [XmlEnum("0000FFFF")]
        UNKNOWN = 0xFFFF,
    }
}
