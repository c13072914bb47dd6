using System.Collections.Generic;

namespace Evvovik.Api.AppServices.V4.Types.Media
{
    public class FilterOption
    {
        /// <summary>
        /// Key for Filtering Media
        /// </summary>
        public string FilterKey { get; private set; }
        /// <summary>
        /// Displaytext for the fitler option
        /// </summary>
        public string FilterDisplayText { get; set; }
        /// <summary>
        /// Extended Description for the fitler option
        /// </summary>
        public string FilterDescription { get; set; }
        /// <summary>
        /// Contains a List of Filter Parameters. Client must fill them.
        /// </summary>
        public List<FilterParameterBase> FilterParameters { get; set; }

        /// <summary>
        /// The key is fixed here because its setter is private. The parameter list starts empty, so
        /// it is not null until a caller replaces it.
        /// </summary>
        public FilterOption(string filterKey)
        {
            FilterParameters = new List<FilterParameterBase>();
            FilterKey = filterKey;
        }
    }

    public class FilterParameter<T> : FilterParameterBase
    {
        /// <summary>
        /// When parameterValue is null, Value falls back to defaultValue, so a reference type such
        /// as string starts at its default.
        /// </summary>
        public FilterParameter(string key,string displayText, T defaultValue = default(T), T parameterValue = default(T)):base()
        {
            Key = key;
            DisplayText = displayText;
            DefaultValue = defaultValue;
            Value = parameterValue == null ? defaultValue : parameterValue;
        }

        public string DisplayText { get; set; }

        public new T Value { get; set; }
        public new T DefaultValue { get; private set; }
        public new string Key { get; private set; }
    }

    /// <summary>
    /// Common base so filter parameters of different T can share one list.
    /// </summary>
    public abstract class FilterParameterBase
    {

    }
}
