using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
  /// <summary>
  /// Bits 4 to 6 select the vendor family and the low bits the model. For example,
  /// HAMAMATSU_14402DK is 0b00100010, the HAMAMATSU flag 0b00100000 plus model 2. XmlEnum pins the
  /// serialized text to the binary digits as strings, so changing a value's number without its
  /// XmlEnum name makes the XML and the number disagree. The bare family values AJAT, HAMAMATSU and
  /// EVVOVIK have no XmlEnum, so they serialize under their member names.
  /// </summary>
  public enum VendorDeviceID
  {
    [XmlEnum("00000001")]
    SENSOR_NONE = 0b00000001,
    AJAT        = 0b00010000,
    HAMAMATSU   = 0b00100000,
    EVVOVIK      = 0b01000000,

    [XmlEnum("00010001")]
    AJAT_XS150  = 0b00010001,

    [XmlEnum("00100001")]
    HAMAMATSU_11700DK  = 0b00100001,
    [XmlEnum("00100010")]
    HAMAMATSU_14402DK  = 0b00100010,
    [XmlEnum("00100011")]
    HAMAMATSU_14400DK  = 0b00100011,

    [XmlEnum("01000001")]
    EVVOVIK_SPCS = 0b01000001,

    /// <summary>
    /// HPCS_PAN and HPCS_CEPH set bits 4, 5 and 6 together, so they match the AJAT, HAMAMATSU and
    /// EVVOVIK family bits all at once under a mask test.
    /// </summary>
    [XmlEnum("01110001")]
    HPCS_PAN = 0b01110001,
    [XmlEnum("01110010")]
    HPCS_CEPH = 0b01110010,

    /// <summary>
    /// UNKNOWN is written in hex, unlike the others, and its value overlaps every family bit.
    /// </summary>
    [XmlEnum("0000FFFF")]
    UNKNOWN    = 0x0000FFFF,
  }
}
