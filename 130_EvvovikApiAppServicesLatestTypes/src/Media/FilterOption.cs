/*
 * Describes one selectable filter by key, display text and description, with a list of typed
 * parameters.
 */
using System.Collections.Generic;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class FilterOption
    {
        /// <summary>
        /// Starts empty so parameters can be added at once; entries may be FilterParameter&lt;T&gt;
        /// of differing T.
        /// </summary>
        public List<FilterParameterBase> FilterParameters { get; set; } = new List<FilterParameterBase>();

        /// <summary>
        /// FilterKey has no setter, so the key given here cannot be changed later.
        /// </summary>
        public FilterOption(string filterKey)
        {
            FilterKey = filterKey;
        }

        /// <summary>
        /// Filter name
        /// </summary>
        public string FilterKey { get; }

        public string FilterDisplayText { get; set; }
        public string FilterDescription { get; set; }
    }
}
