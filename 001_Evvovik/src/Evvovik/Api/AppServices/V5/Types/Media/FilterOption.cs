using System.Collections.Generic;

namespace Evvovik.Api.AppServices.V5.Types.Media
{
	/// <summary>
	/// Represents an available filter for image processing.
	/// <para>
	/// Usually used to configure the available filters within the hardware.
	/// </para>
	/// </summary>
	public class FilterOption
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FilterOption"/> class.
		/// </summary>
		/// <param name="filterKey">The filter key.</param>
		public FilterOption(string filterKey)
		{
			// Starts as an empty list so callers can add parameters without a null check. An empty
			// list means the filter has no parameter options. The public setter can still replace
			// it, including with null.
			FilterParameters = new List<FilterParameterBase>();
			FilterKey = filterKey;
		}

		/// <summary>
		/// Unique key identifying this parameter.
		/// </summary>
		public string FilterKey { get; private set; }

		/// <summary>
		/// Display text for presentation, gets localized in case technomed is used. 
		/// When "TECHNOMED" is used, the value will be used as resource key and translated. If nothing is found, the value will be used directly. 
		/// </summary>
		public string FilterDisplayText { get; set; }

		/// <summary>
		/// Description to be used as tooltip where necessary (display the filters in an expandable row for example) 
		/// </summary>
		public string FilterDescription { get; set; }

		/// <summary>
		/// Available parameters for this filter - used mainly if filter has more variations by design via different parameters.
		/// No parameters mean no other parameter options for this filter.
		/// </summary>
		public List<FilterParameterBase> FilterParameters { get; set; }
	}
}
