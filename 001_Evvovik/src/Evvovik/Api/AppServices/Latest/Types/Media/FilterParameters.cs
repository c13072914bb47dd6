namespace Evvovik.Api.AppServices.Latest.Types.Media
{

    /// <summary>
    /// Class FilterParameter.
    /// </summary>
    public class FilterParameter<T> : FilterParameterBase
    {
        private string _displayText;
        private T _value;
        private T _defaultValue;
        private string _key;

        /// <summary>
        /// Public constructor
        /// </summary>
        public FilterParameter(string key, string displayText, T defaultValue=default(T), T parameterValue=default(T))
        {
            this.Key = key;
            this.DisplayText = displayText;
            this.DefaultValue = defaultValue;
            // A parameterValue left out (equal to default(T)) falls back to defaultValue, for
            // value types too.
            this.Value = !Equals(parameterValue, default(T)) ? parameterValue : defaultValue;
        }

        /// <summary>
        /// Display text for UI client.
        /// </summary>
        public string DisplayText
        {
            get => _displayText;
            set => _displayText = value;
        }

        /// <summary>
        /// Filter value.
        /// </summary>
        public T Value
        {
            get => _value;
            set => _value = value;
        }

        /// <summary>
        /// Default value.
        /// </summary>
        public T DefaultValue
        {
            get => _defaultValue;
            // The default is set only in the constructor, so Value can be changed while
            // DefaultValue stays as the reference to reset to.
            private set => _defaultValue = value;
        }

        /// <summary>
        /// Filter key
        /// </summary>
        public string Key
        {
            get => _key;
            // The key is fixed at construction and identifies the parameter within its filter
            // option.
            private set => _key = value;
        }
    }


    /// <summary>
    /// Class FilterParameterBase.
    /// </summary>
    public abstract class FilterParameterBase
    {
    }
}
