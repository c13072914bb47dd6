using System.Diagnostics.Contracts;

namespace Evvovik.Api.AppServices.V5.Types.Media
{
	/// <summary>
	/// Represents a advanced filter parameter.
	/// <para>
	/// Usually used to support a selection of parameters for the given filter.
	/// </para>
	/// </summary>
	public class FilterParameter<T> : FilterParameterBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FilterParameter{T}"/> class.
		/// </summary>
		/// <param name="key">Unique key identifying this parameter.</param>
		/// <param name="displayText">Display text for presentation, gets localized in case technomed is used. 
		/// When "TECHNOMED" is used, the value will be used as resource key and translated. If nothing is found, the value will be used directly.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <param name="parameterValue">The parameter value.</param>
		public FilterParameter(string key, string displayText, T defaultValue = default, T parameterValue = default)
		{
			Key = key;
			DisplayText = displayText;
			DefaultValue = defaultValue;
			// Falls back to the default when no value is given, that is when parameterValue equals
			// default(T), so FilterParameter<int>("k", "t", 5) gets Value 5.
			Value = Equals(parameterValue, default(T)) ? defaultValue : parameterValue;
		}

		/// <summary>
		/// Display text for presentation, gets localized in case technomed is used. 
		/// When "TECHNOMED" is used, the value will be used as resource key and translated. If nothing is found, the value will be used directly. 
		/// </summary>
		public string DisplayText { get; set; }

		/// <summary>
		/// The parameter value.
		/// </summary>
		public T Value { get; set; }

		/// <summary>
		/// The default value.
		/// </summary>
		public T DefaultValue { get; private set; }

		/// <summary>
		/// Unique key identifying this parameter.
		/// </summary>
		public string Key { get; private set; }
	}
}
