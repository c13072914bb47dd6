using System.Collections.Generic;

namespace Evvovik.DPEvaluation.Shared.IO
{
    /// <summary>
    /// Typed key-value store; a value stored under another type than the one asked for counts as absent.
    /// </summary>
    public sealed class MetaDataCache : IMetaDataCache
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void Add<T>(string key, T value)
        {
            _values[key] = value;
        }

        public (T value, bool found) Get<T>(string key, T defaultValue = default)
        {
            if (_values.TryGetValue(key, out var value) && value is T typed)
            {
                return (typed, true);
            }

            return (defaultValue, false);
        }
    }
}
