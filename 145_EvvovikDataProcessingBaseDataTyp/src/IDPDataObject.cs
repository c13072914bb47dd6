using System.Collections.Generic;

namespace Evvovik.DataProcessing.Base.Interfaces
{
    /// <summary>
    /// Defines a evolved pipeline data object. Pipeline data objects should only be written by the pipeline elements in the
    /// phase where this data object is currently in.
    /// </summary>
    public interface IDPDataObject
    {
        /// <summary>
        /// Temporary storage for pointing to metadata. Not intended for use in pipeline data processing.
        /// </summary>
        IReadOnlyDictionary<string, int> MetaDataIndices { get; }

        /// <summary>
        /// Defines the reference counter of the object.
        /// </summary>
        int ReferenceCounter { get; }

        /// <summary>
        /// Increments the reference counter of the object.
        /// </summary>
        /// <returns>the new reference count</returns>
        int Claim(string callerName = null);

        /// <summary>
        /// Returns the index of the meta data item for a given key. If the key is not found, -1 will be returned.
        /// </summary>
        /// <param name="key">The key</param>
        /// <returns>the index, else -1</returns>
        int GetMetaDataIndex(string key);

        /// <summary>
        /// Releases the object.
        /// </summary>
        /// <returns>The new reference count of the object.</returns>
        int Release(string callerName = null);

        /// <summary>
        /// Sets the index for a string in the meta data.
        /// </summary>
        /// <param name="key">The key, use enumerations or constant fields for static keys</param>
        /// <param name="index">The index in the meta data dictionary.</param>
        void SetMetaDataIndex(string key, int index);

        /// <summary>
        /// True while other holders share the object, so a writer must work on a copy.
        /// </summary>
        bool NeedsCopy { get; }

        /// <summary>
        /// Returns a claimed object the caller may write: a copy when shared, else this object.
        /// </summary>
        IDPDataObject GetWriteableInstance();
    }
}
