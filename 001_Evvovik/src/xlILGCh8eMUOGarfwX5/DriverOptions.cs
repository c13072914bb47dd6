/*
 * Stores driver settings as name-to-value pairs in one dictionary; typed properties read through
 * GetValue, which falls back to a default for absent keys, and write straight into the dictionary.
 */
using Newtonsoft.Json;

namespace xlILGCh8eMUOGarfwX5
{
    public class DriverOptions
    {
        private System.Collections.Generic.Dictionary<string, object> _properties;

        public System.Collections.Generic.Dictionary<string, object> GetProperties()
        {
            return _properties;
        }

        /// <summary>
        /// Keeps the caller's dictionary itself rather than a copy, so later changes on either side
        /// are shared.
        /// </summary>
        public void SetProperties(System.Collections.Generic.Dictionary<string, object> properties)
        {
            _properties = properties;
        }

        /// <summary>Gets or sets the enable audio output.</summary>
        [JsonIgnore]
        public bool EnableAudioOutput
        {
            // An absent key yields true; a stored value that is not a bool makes the cast throw.
            get => (bool)GetValue("cktHBShDVFNGbzaJewJ", true);
            set => _properties["cktHBShDVFNGbzaJewJ"] = value;
        }

        private object GetValue(string name, object defaultValue)
        {
            return _properties.TryGetValue(name, out var value) ? value : defaultValue;
        }

        public DriverOptions()
        {
            _properties = new System.Collections.Generic.Dictionary<string, object>();
        }
    }
}
