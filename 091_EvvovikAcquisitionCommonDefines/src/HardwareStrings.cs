/*
 * Device model names kept as constant strings; because they are const, callers compile the values
 * in and must be rebuilt when a value changes.
 */
namespace Evvovik.Acquisition.Common.Defines
{
	public static class HardwareStrings
	{
		public const string ORTHOPHOS_SL = "ORTHOPHOS SL";
		public const string ORTHOPHOS_S = "ORTHOPHOS S";
		public const string AXEOS = "Axeos";
		public const string ORTHOPHOS_XG = "ORTHOPHOS XG";
		public const string ORTHOPHOS_E = "ORTHOPHOS E";
	}
}
