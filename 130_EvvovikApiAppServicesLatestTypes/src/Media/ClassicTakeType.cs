/*
 * Maps each take type to a two-letter code through EnumMember, which serializers that honor the
 * attribute write instead of the member name.
 */
using System.Runtime.Serialization;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public enum ClassicTakeType
    {
		[EnumMember(Value = "XI")] // XraYIntraoral
		XrayIntraoral,

		[EnumMember(Value = "XV")] // XraYVolume
		XrayVolume,

		[EnumMember(Value = "XC")] // XraYExtraoralCeph
		XrayExtraoralCeph,

		[EnumMember(Value = "XP")] // XraYExtraoralPanorama
		XrayExtraoralPanorama,

		[EnumMember(Value = "XS")] // XraYExtraoralSagital
		XrayExtraoralSagital
	}
}
