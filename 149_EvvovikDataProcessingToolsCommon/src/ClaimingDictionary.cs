using System.Collections.Generic;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Tools.CommonUtils
{
    /// <summary>
    /// A easy to use dictionary, with added claiming.
    ///
    /// This dictionary will automatically claim and release all objects added.
    /// This ensures that the lifetimes of objects as properly handled, as
    /// long as claiming dictionaries are used throughout the application.
    /// 
    /// <example>
    ///     <code>
    /// var dict = new ClaimingDictionary&lt;int, IImage&gt;
    /// using (var image = CreateImage())  // A Rental
    /// {
    ///     dict.Add(1, image);            // Will claim the image
    /// }
    /// // Image in dictionary still valid
    /// var image1 = dictionary[1];        // Retrieve image 
    ///        
    /// // There will be a leaked image at the end
    /// // Dictionary will release image, but one Claim remains
    /// dict.Remove(1);      
    ///     </code>
    /// </example>
    /// </summary>
    public class ClaimingDictionary<TK, TV> where TV : IDPDataObject
    {
        /// <summary>
        /// Each non-null entry holds one claim taken by this dictionary, and that claim is released
        /// when the entry is replaced, removed or cleared.
        /// </summary>
        private Dictionary<TK, TV> _mDictionary;

        public ClaimingDictionary()
        {
            _mDictionary = new Dictionary<TK, TV>();
        }

        ~ClaimingDictionary()
        {
            // The finalizer releases any claims still held, so entries do not outlive the
            // dictionary. This runs on the finalizer thread.
            foreach (KeyValuePair<TK, TV> pair in _mDictionary)
            {
                pair.Value?.Release("Finalize");
            }

            _mDictionary = null;
        }

        /// <summary>
        /// Checks if the dictionary contains a given key.
        /// </summary>
        public bool ContainsKey(TK key)
        {
            return _mDictionary.ContainsKey(key);
        }

        /// <summary>
        /// Adds key and value to the dictionary (can be read-only).
        /// </summary>
        public void Add(TK key, TV value)
        {
            // Null values are stored without any claim.
            value?.Claim("Add");

            _mDictionary.Add(key, value);
        }

        /// <summary>
        /// This is the live key collection, so it changes along with the dictionary.
        /// </summary>
        public Dictionary<TK, TV>.KeyCollection Keys => _mDictionary.Keys;

        // Indexer declaration  
        public TV this[TK key]
        {
            get => _mDictionary[key];
            set
            {
                // The new value is claimed before the old one is released. Assigning an object to
                // its own key therefore never drops its count to zero in between.
                value?.Claim("Item");

                if (_mDictionary.ContainsKey(key))
                {
                    _mDictionary[key]?.Release("Item");
                }

                _mDictionary[key] = value;
            }
        }

        public bool Remove(TK key)
        {
            if (_mDictionary.ContainsKey(key))
            {
                // The stored value is released before the entry is removed, while it can still be
                // looked up.
                _mDictionary[key]?.Release("Remove");
            }

            return _mDictionary.Remove(key);
        }

        public void Clear()
        {
            foreach (KeyValuePair<TK,TV> pair in _mDictionary)
            {
                pair.Value?.Release("Clear");
            }

            _mDictionary.Clear();
        }
    }    
}
