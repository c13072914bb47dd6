namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    /// <summary>
    /// Typed filter setting; the non-generic base lets a list hold parameters of mixed T.
    /// </summary>
    public class FilterParameter<T> : FilterParameterBase
    {
        public FilterParameter(string key, string displayText, T defaultValue = default(T), T parameterValue = default(T))
        {
            Key = key;
            DisplayText = displayText;
            DefaultValue = defaultValue;
            // A value left out (equal to default(T)) falls back to the default, for value types too.
            Value = Equals(parameterValue, default(T)) ? defaultValue : parameterValue;
        }

        public string DisplayText { get; set; }
        public T Value { get; set; }
        public T DefaultValue { get; }
        public string Key { get; }
    }

    /// <summary>
    /// Empty marker base so FilterOption can list every FilterParameter&lt;T&gt; in one collection.
    /// </summary>
    public abstract class FilterParameterBase { }
}
