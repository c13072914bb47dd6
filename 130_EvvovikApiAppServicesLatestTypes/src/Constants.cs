/*
 * String codes for classic take types, one two-letter value per named X-ray kind, to be compared
 * exactly as written.
 */
namespace Evvovik.Api.AppServices.Latest.Types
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
