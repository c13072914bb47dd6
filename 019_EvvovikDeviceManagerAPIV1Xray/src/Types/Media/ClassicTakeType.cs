using System.Runtime.Serialization;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.Media
{
    /// <summary>
    /// Enumeration of the classic DICOM take types.
    /// </summary>
    public enum ClassicTakeType
    {
        /// <summary>
        /// Take code for intraoral xray.
        /// </summary>
        [EnumMember(Value = "XI")]
        XrayIntraoral,

        /// <summary>
        /// Take code for volumetric xray.
        /// </summary>
        [EnumMember(Value = "XV")]
        XrayVolume,

        /// <summary>
        /// Take code for extraoral cephalometric xray.
        /// </summary>
        [EnumMember(Value = "XC")]
        XrayExtraoralCeph,

        /// <summary>
        /// Take code for extraoral panoramic xray.
        /// </summary>
        [EnumMember(Value = "XP")]
        XrayExtraoralPanorama,

        /// <summary>
        /// Take code for extraoral sagital xray.
        /// </summary>
        [EnumMember(Value = "XS")]
        XrayExtraoralSagital,
    }
}
