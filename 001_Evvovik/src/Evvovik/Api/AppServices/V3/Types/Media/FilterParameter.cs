namespace Evvovik.Api.AppServices.V3.Types.Media
{
    /// <summary>
    /// Typed parameter for a filter; it derives from FilterParameterBase so parameters of different
    /// T can sit in one list.
    /// </summary>
    public class FilterParameter<T>: FilterParameterBase
    {
        #region Fields

        private string _key;
        private T _value;
        private T _defaultValue;
        private string _displayText;

        #endregion

        #region Constructor

        public FilterParameter(string key,
            string displayText, 
            T defaultValue = default(T), 
            T parameterValue = default(T))
        {
            Key = key;
            DisplayText = displayText;
            DefaultValue = defaultValue;
            // Falls back to the default when no value is given, that is when it equals default(T):
            // for an int T with defaultValue 5 and no argument Value becomes 5.
            Value = Equals(parameterValue, default(T)) ? defaultValue : parameterValue;
        }

        #endregion

        #region Properties

        /// <summary>
        /// A displayable name for the parameter. Non-empty.
        /// </summary>
        public string DisplayText
        {
            get => _displayText;
            set => _displayText = value;
        }

        /// <summary>
        /// Parameter value. Default value is set, if no parameter is given.
        /// </summary>
        public T Value
        {
            get => _value;
            set => _value = value;
        }

        /// <summary>
        /// Default value of the parameter.
        /// </summary>
        public T DefaultValue
        {
            get => _defaultValue;
            // Fixed after construction, while Value stays publicly settable.
            private set => _defaultValue = value;
        }


        /// <summary>
        /// Functional parameter key. Non-empty.
        /// </summary>
        public string Key
        {
            get => _key;
            private set => _key = value;
        }
        #endregion
    }
}
