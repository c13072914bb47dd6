using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evvovik.DataProcessing.Base.DataTypes;

namespace Evvovik.DataProcessing.Tools.DPMetaDataStorage
{
    /// <summary>
    /// Keeps per-key lists of metadata values in two stores: global, which ClearMetaData empties,
    /// and persistent, which it keeps. Keys are lower-cased on entry, so "Foo" and "foo" share one
    /// list.
    /// </summary>
    public class DPMetaDataStorage
    {
        private ConcurrentDictionary<string, List<object>> _globalMetaData;
        private ConcurrentDictionary<string, List<object>> _persistentMetaData;

        public DPMetaDataStorage()
        {
            _globalMetaData = new ConcurrentDictionary<string, List<object>>();
            _persistentMetaData = new ConcurrentDictionary<string, List<object>>();
        }

        public void LogStatistics() {}

        /// <summary>
        /// Method to save a meta data value (e.g. algorithm parameter) to work globally (all wires) in a processing thread.
        /// </summary>
        /// <param name="key">the metadata's key</param>
        /// <param name="obj">Value or object to store</param>
        /// <param name="persistent">Optional parameter to define if the value should be stored in the persistent meta data. Default is not persistent.</param>
        /// <exception cref="ArgumentException">In case the same reference-type object is already stored under the key.</exception>
        /// <exception cref="ArgumentNullException">In case key or obj is null.</exception>
        /// <returns>the stored index </returns>
        public int SetMetaData(string key, object obj, bool persistent = false)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            // Lower-casing happens before the store is chosen, so both stores always hold
            // lower-case keys.
            var k = key.ToLowerInvariant();
            if (persistent)
            {
                return SetMetaData(k, obj, _persistentMetaData);
            }
            else
            {
                return SetMetaData(k, obj, _globalMetaData);
            }
        }

        /// <summary>
        /// Get meta data value that will be available in the future
        /// </summary>
        /// <typeparam name="T">the type of the data to retrieve</typeparam>
        /// <param name="key">the metadata's key</param>
        /// <param name="token">a cancellation token to cancel waiting for the value of meta data</param>
        /// <param name="pollDelay">the delay in which the polling for metadata is performed until new metadata has arrived</param>
        /// <returns>The first object for key that is not null until cancellation</returns>
        public async Task<T> GetMetaDataAsync<T>(string key, CancellationToken token, int pollDelay)
        {
            // Polls until some value exists for the key. Cancellation surfaces from
            // ThrowIfCancellationRequested on the next pass, not from the delay.
            object queryResult = null;
            while (queryResult == null)
            {
                queryResult = GetMetaData(key);               
                if (queryResult == null)
                {
                    // no metadata yet
                    // -> token has not been cancelled yet -> wait for delayTime and try again
                    token.ThrowIfCancellationRequested();
                    try
                    {                        
                        await Task.Delay(pollDelay, token);
                    }
                    catch (OperationCanceledException)
                    {
                    }
                }
            }
            // The cast throws InvalidCastException when the stored value is not a T.
            return (T)queryResult;
        }

        public object GetMetaData(string key, int index = -1)
        {
            object metadata = null;
            string k = key.ToLowerInvariant();
            // Global values take precedence; the persistent store is only consulted when the
            // global one has nothing for this key or index.
            metadata = GetMetaData(k, _globalMetaData, index);
            if (metadata == null)
            {
                metadata = GetPersistentMetaData(key, index);
            }
            return metadata;
        }


        public object GetPersistentMetaData(string key, int index = -1)
        {
            string k = key.ToLowerInvariant();
            return GetMetaData(k, _persistentMetaData, index);
        }

        public void ClearMetaData()
        {
            _globalMetaData.Clear();
        }

        public DPMetaDataStorage Copy()
        {
            // The dictionaries are new, but the value lists are shared with the source, so appends
            // through either storage show up in both.
            return new DPMetaDataStorage()
            {
              _globalMetaData = new ConcurrentDictionary<string, List<object>>(_globalMetaData),
              _persistentMetaData = new ConcurrentDictionary<string, List<object>>(_persistentMetaData)
            };
        }

        private int SetMetaData(string key, object obj, ConcurrentDictionary<string, List<object>> dict)
        {
            if (obj == null)
            {
                var message = string.Format("SetMetaData: obj is null at key=\"{0}\"", key);
                throw new ArgumentNullException("obj", message);
            }

            if (dict == null)
            {
                throw new ArgumentNullException("dict");
            }

            // These keys must already be lower-cased here, since the public overload normalises
            // them before the call.
            if (key == "recordingdatabeginv2blob" ||
                key == "recordingdataendblob" ||
                key == "trackdatablob")
            {
                byte[] arr = obj as byte[];
                if (arr != null)
                {
                    obj = new DPConvertibleBlob<Byte[]>(arr);
                }
            }

            int result = -1;
            bool duplicate = false;
            // The list is looked up once and then used through a local reference, so
            // ClearMetaData racing with this call cannot make a lookup throw
            // KeyNotFoundException.
            List<object> existing;
            if (dict.TryGetValue(key, out existing))
            {
                lock (existing)
                {
                    // IndexOf uses Equals, so an equal value or string returns its existing index
                    // instead of being appended again. For example, setting 5 twice returns 0 both
                    // times.
                    result = existing.IndexOf(obj);
                    if (result == -1)
                    {
                        existing.Add(obj);
                        result = existing.Count - 1;
                    }
                    else
                    {
                        // Only reference types other than string count as duplicates and cause a
                        // throw. Value types and strings simply reuse the index.
                        if (!obj.GetType().IsValueType && obj.GetType() != typeof(string))
                        {
                            // mark as duplicate
                            duplicate = true;
                        }
                    }
                }
            }
            else
            {
                var lo = new List<object>();
                lo.Add(obj);
                result = 0;
                // Another thread created the list first. Retrying appends into that list instead
                // of overwriting it.
                if (!dict.TryAdd(key, lo))
                {
                    return SetMetaData(key, obj, dict);
                }
            }
            // report duplicate
            if (duplicate)
            {
                throw new ArgumentException(string.Format("Duplicate entry for key {0} at index {1}", key, result));
            }
            return result;
        }

        private object GetMetaData(string key, ConcurrentDictionary<string, List<object>> dict, int index = -1)
        {
            List<object> list;
            if (dict.TryGetValue(key, out list))
            {
                lock (list)
                {
                    // Index -1 means the most recently added value. Any index past the end yields
                    // null rather than throwing.
                    if (index == -1)
                    {
                        return list[list.Count - 1];
                    }
                    else if (list.Count > index)
                    {
                        return list[index];
                    }
                }
            }
            return null;
        }
    }

}
