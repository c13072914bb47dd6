using Evvovik.Api.AppServices.Latest.Types.Media;

namespace Evvovik.Api.AppServices.V5.Types.Media
{
	/// <summary>
	/// Represents filter information
	/// </summary>
	public class FilterInfo
	{
		/// <summary>
		/// Filter key
		/// </summary>
		public string FilterKey { get; set; }

		/// <summary>
		/// Filter parameter
		/// </summary>
		public string FilterParameter { get; set; }
	}
}
