using System.Collections.Generic;

namespace Evvovik.Api.AppServices.V3.Types.Media
{
    /// <summary>
    /// Describes a filter that can be offered, keyed by the string passed to the constructor; the
    /// key cannot change afterwards.
    /// </summary>
    public class FilterOption
    {
        #region Fields

        private string _filterKey;
        private string _filterDisplayText;
        private string _filterDescription;
        private List<FilterParameterBase> _filterParameters;

        #endregion

        #region Constructor

        public FilterOption(string filterKey)
        {
            // Created before anything else so a new option always has an empty parameter list
            // rather than null.
            _filterParameters = new List<FilterParameterBase>();

            FilterKey = filterKey;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Key of the filter according to the datasource.
        /// </summary>
        public string FilterKey
        {
            get => _filterKey;
            private set => _filterKey = value;
        }

        /// <summary>
        /// The title of the filter representing a short text that can be shown in filter selection dialogs.
        /// </summary>
        public string FilterDisplayText
        {
            get => _filterDisplayText;
            set => _filterDisplayText = value;
        }

        /// <summary>
        /// Filter description e.g. to be used in tooltips.
        /// </summary>
        public string FilterDescription
        {
            get => _filterDescription;
            set => _filterDescription = value;
        }

        /// <summary>
        /// The list of needed parameters.
        /// </summary>
        public List<FilterParameterBase> FilterParameters
        {
            get => _filterParameters;
            // The public setter can still replace the list with null, so readers should not assume
            // it is non-null.
            set => _filterParameters = value;
        }

        #endregion
    }
}
