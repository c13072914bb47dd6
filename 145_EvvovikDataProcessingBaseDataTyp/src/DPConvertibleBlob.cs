using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// This class should enable the DataProcessing node author to interpret the BlobVolume data as a specialized data object
    /// and let him crerate a specialized object from a raw data object. Notice that here no deep copy is performed and 
    /// the destination object has to directly reference the raw data!
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class DPConvertibleBlob<T> where T:class
    {
        private T _blobData;

        public DPConvertibleBlob(T blobData)
        {
            _blobData = blobData;
        }

        /// <summary>
        /// Converters are shared per closed generic type T and keyed only by destination type D.
        /// TryAdd keeps the first registration for each D, so a later duplicate is ignored.
        /// </summary>
        private static ConcurrentDictionary<Type, Delegate> _converterDelegates = new ConcurrentDictionary<Type, Delegate>();

        /// <summary>
        /// Results are cached per instance and per destination type. A later call with a different
        /// comp argument returns the cached object.
        /// </summary>
        private ConcurrentDictionary<Type, object> _destObjects = new ConcurrentDictionary<Type, object>();

        public static void RegisterConverter<D, B>(Func<T, B, D> conversionFunc) where D : class where B : class
        {
            _converterDelegates.TryAdd(typeof(D), conversionFunc);
        }

        public T GetBlob()
        {
            return _blobData;
        }

        public D GetConvertedObject<D, B>(B comp) where D : class where B : class
        {
            // Asking for T itself returns the blob without conversion.
            if (typeof(D) == typeof(T))
            {
                return _blobData as D;
            }
            object result;
            if (_destObjects.TryGetValue(typeof(D), out result))
            {
                return result as D;
            }
           
            Delegate conversionFunc;
            if (_converterDelegates.TryGetValue(typeof(D),out conversionFunc))
            {
                // Concurrent first calls may each run the converter; only the first result is
                // cached, but each caller gets its own object.
                var resultObj = conversionFunc.DynamicInvoke(_blobData, comp) as D;
                _destObjects.TryAdd(typeof(D), resultObj);
                return resultObj;
            }
            // Returns null when no converter is registered; that result is not cached.
            return default(D);
        }
    }
}
