namespace Evvovik.DeviceManager.API.V1.Common.Navigation
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    /// <summary>
    /// Provides a collection of parameters to pass into
    /// a view on navigation. Parameters are stored as key/value pairs.
    /// </summary>
    public class NavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        /// <summary>
        /// A list, not a dictionary: duplicate keys are allowed and kept in insertion order.
        /// </summary>
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        /// <summary>
        /// Gets an enumerator.
        /// </summary>
        /// <returns>An enumerator to enumerate all key/value pairs of this collection.</returns>
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return this._entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Gets an object indexed on
        /// </summary>
        /// <param name="key">
        /// The key to index the object with.
        /// </param>
        /// <returns>
        /// The object bound to <paramref name="key"/> or
        /// null, if no such association is found.
        /// </returns>
        public object this[string key]
        {
            get
            {
                // With duplicate keys the first added entry wins; null key matches an entry added
                // with a null key.
                foreach(var p in this._entries)
                {
                    if (string.Compare(p.Key, key, System.StringComparison.Ordinal) == 0)
                    {
                        return p.Value;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Adds a key/value pair.
        /// </summary>
        /// <param name="key">The key of the pair.</param>
        /// <param name="value">The value of the pair.</param>
        public void Add(string key, object value)
        {
            // No duplicate check; a second Add with the same key is seen only through GetValues.
            this._entries.Add(new KeyValuePair<string, object>(key, value));
        }

        /// <summary>
        /// Checks if the <see cref="NavigationParameters"/> instance
        /// contains a certain key.
        /// </summary>
        /// <param name="key">The key to search for.</param>
        /// <returns>True, if the key was found, otherwise false.</returns>
        public bool ContainsKey(string key)
        {
            foreach (var p in this._entries)
            {
                if (string.Compare(p.Key, key, System.StringComparison.Ordinal) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the value of the associated key.
        /// </summary>
        /// <typeparam name="T">The target type of the value.</typeparam>
        /// <param name="key">The key that identifies the associated value.</param>
        /// <returns>The value, or the default value if the key was not found.</returns>
        public T GetValue<T>(string key)
        {
            foreach (var p in this._entries)
            {
                if (string.Compare(p.Key, key, System.StringComparison.Ordinal) == 0)
                {
                    // A stored null gives default(T), so for value types a null is
                    // indistinguishable from zero.
                    if(p.Value == null)
                    {
                        return default(T);
                    }

                    if(p.Value.GetType() == typeof(T))
                    {
                        return (T)p.Value;
                    }

                    // Covers base types and interfaces, where the exact type check above fails.
                    if(typeof(T).GetTypeInfo().IsAssignableFrom(p.Value.GetType().GetTypeInfo()))
                    {
                        return (T)p.Value;
                    }

                    // Last resort; Convert.ChangeType throws InvalidCastException or
                    // FormatException when the value cannot be converted, e.g. "abc" to int.
                    return (T)System.Convert.ChangeType(p.Value, typeof(T));
                }
            }

            return default(T);
        }

        /// <summary>
        /// Tries to get the associated value or if not otherwise
        /// returns the default value of the target type.
        /// </summary>
        /// <typeparam name="T">The target type of the value.</typeparam>
        /// <param name="key">The key that identifies the associated value.</param>
        /// <param name="value">The value, otherwise the default value if the key was not found.</param>
        /// <returns>True, if a value was found, otherwise false.</returns>
        public bool TryGetValue<T>(string key, out T value)
        {
            foreach (var p in this._entries)
            {
                if (string.Compare(p.Key, key, System.StringComparison.Ordinal) == 0)
                {
                    // Returns true even for a stored null, so true means the key exists, not that
                    // the value is non-null.
                    if (p.Value == null)
                    {
                        value = default(T);
                    }
                    else if (p.Value.GetType() == typeof(T))
                    {
                        value = (T)p.Value;
                    }
                    else if (typeof(T).GetTypeInfo().IsAssignableFrom(p.Value.GetType().GetTypeInfo()))
                    {
                        value = (T)p.Value;
                    }
                    else
                    {
                        // A failed conversion throws instead of returning false.
                        value = (T)System.Convert.ChangeType(p.Value, typeof(T));
                    }

                    return true;
                }
            }

            value = default(T);
            return false;
        }

        /// <summary>
        /// Gets all values for the specified key.
        /// </summary>
        /// <typeparam name="T">The target type of the values.</typeparam>
        /// <param name="key">The key that identifies the associated value(s).</param>
        /// <returns>All values for the specified key.</returns>
        public IEnumerable<T> GetValues<T>(string key)
        {
            // Values come back in insertion order; a key with no entries gives an empty sequence.
            List<T> values = new List<T>();

            foreach (var p in this._entries)
            {
                if (string.Compare(p.Key, key, System.StringComparison.Ordinal) == 0)
                {
                    if (p.Value == null)
                    {
                        values.Add(default(T));
                    }
                    else if (p.Value.GetType() == typeof(T))
                    {
                        values.Add((T)p.Value);
                    }
                    else if (typeof(T).GetTypeInfo().IsAssignableFrom(p.Value.GetType().GetTypeInfo()))
                    {
                        values.Add((T)p.Value);
                    }
                    else
                    {
                        values.Add((T)System.Convert.ChangeType(p.Value, typeof(T)));
                    }
                }
            }

            // Conversion already ran eagerly, so a bad entry throws here and not during
            // enumeration.
            return values.AsEnumerable();
        }

        /// <summary>
        /// Gets all keys in this collection.
        /// </summary>
        /// <returns>All keys in this collection.</returns>
        public IEnumerable<string> GetKeys()
        {
            foreach (var p in this._entries)
            {
                yield return p.Key;
            }
        }

        /// <summary>
        /// Converts the navigation parameters to a string.
        /// </summary>
        /// <returns>String representation.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Example: entries ("id", 5) and ("x", null) give "[[id, 5][x, ]]".
            sb.Append('[');
            foreach (var p in this._entries)
            {
                sb.Append('[');
                if (p.Key != null)
                {
                    sb.Append(p.Key);
                }

                sb.Append(", ");
                if (p.Value != null)
                {
                    sb.Append(p.Value);
                }

                sb.Append(']');
            }

            sb.Append(']');

            return sb.ToString();
        }
    }
}
