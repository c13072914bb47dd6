/*
 * Holds the two-letter classic take-type codes, one per X-ray kind, as compile-time string
 * constants so every caller compares against one spelling.
 */
namespace Evvovik.DeviceManager.API.V1.Xray.Types
{
    public class Constants
    {
        public const string ClassicTakeType_XrayIntraoral = "XI";
        public const string ClassicTakeType_XrayVolume = "XV";
        public const string ClassicTakeType_XrayExtraoralCeph = "XC";
        public const string ClassicTakeType_XrayExtraoralPanorama = "XP";
        public const string ClassicTakeType_XrayExtraoralSagital = "XS";
    }
}
