/*
 * Describes one selectable filter: a key fixed when the object is built, display text, a
 * description and a list of parameters. Parameters are held as FilterParameterBase, so
 * FilterParameter<T> values of different T can share one list.
 */
using System.Collections.Generic;


namespace Evvovik.Api.AppServices.Latest.Types.Media
{

    /// <summary>
    /// Class FilterOption.
    /// </summary>
    public class FilterOption
    {
        private string _filterKey;
        private string _filterDisplayText;
        private string _filterDescription;
        private List<FilterParameterBase> _filterParameters;

        /// <summary>
        /// Starts with an empty parameter list, so FilterParameters is not null until a caller
        /// assigns null.
        /// </summary>
        public FilterOption(string filterKey)
        {
            _filterParameters = new List<FilterParameterBase>();
            FilterKey = filterKey;
        }

        /// <summary>
        /// Filter key
        /// </summary>
        public string FilterKey
        {
            get => _filterKey;
            // Private, so the key can be set only by the constructor.
            private set => _filterKey = value;
        }

        /// <summary>
        /// Filter name (display text)
        /// </summary>
        public string FilterDisplayText
        {
            get => _filterDisplayText;
            set => _filterDisplayText = value;
        }

        /// <summary>
        /// Description of the filter.
        /// </summary>
        public string FilterDescription
        {
            get => _filterDescription;
            set => _filterDescription = value;
        }

        /// <summary>
        /// Parameters if any.
        /// </summary>
        public List<FilterParameterBase> FilterParameters
        {
            get => _filterParameters;
            // Replaces the whole list, discarding the one the constructor created.
            set => _filterParameters = value;
        }
    }
}
