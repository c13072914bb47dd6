using System.Linq;
using Evvovik.Api.AppServices.Latest.Types.Media;

namespace Evvovik.Api.AppServices.V5.Types.Media
{
	/// <summary>
	/// Contains parameters to evaluate the quality of the acquisition. 
	/// </summary>
	public class ExposureQuality
	{
		/// <summary>
		/// Low value for histogram, in linear presentation, lowest exposure value displayed at this parameter.
		/// </summary>
		public double Low { get; set; }

		/// <summary>
		/// High value for histogram, in linear presentation, highest exposure value displayed at this parameter.
		/// </summary>
		public double High { get; set; }

		/// <summary>
		/// Contains exposure value for highest count in the histogram. 
		/// Needed to calculate exposure zones and hence the need to parse histogram - Optional.
		/// </summary>
		public double Optimum { get; set; }

		/// <summary>
		/// Contains overall exposure quality value (this will perform exposure zones and give a value from 1 to 6, 6 being the best). - Optional.
		/// </summary>
		public double Value { get; set; }
	}
}
