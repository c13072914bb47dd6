/*
 * Wraps one volume object together with its own metadata cache, offering typed access to the
 * volume and pass-through methods for storing and fetching metadata by key.
 */
using System;

using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DPEvaluation.Shared.IO
{
    public sealed class VolumeWithMetaData : IVolumeWithMetaData
    {
        /// <summary>
        /// Created per instance, so metadata is never shared between wrappers.
        /// </summary>
        public IMetaDataCache MetaDataCache { get; } = new MetaDataCache();

        /// <summary>
        ///     Initializes a new instance of the <see cref="VolumeWithMetaData" /> class.
        /// </summary>
        /// <param name="volume">The volume.</param>
        /// <exception cref="ArgumentNullException">volume</exception>
        public VolumeWithMetaData(IDPDataObject volume)
        {
            this.Volume = volume ?? throw new ArgumentNullException(nameof(volume));
        }

        private IDPDataObject Volume { get; }

        public bool HasPrecision<TPrecision>()
        {
            // True only when the wrapped object implements IVolume for exactly this element type.
            return this.Volume is IVolume<TPrecision>;
        }

        public IVolume<TPrecision> AsVolume<TPrecision>()
        {
            if (!this.HasPrecision<TPrecision>())
            {
                // A wrong precision throws instead of returning null, so callers check
                // HasPrecision first when unsure.
                throw new InvalidCastException();
            }

            return (IVolume<TPrecision>)this.Volume;
        }

        public void AddMetaData<TValue>(string key, TValue value)
        {
            this.MetaDataCache.Add(key, value);
        }

        /// <summary>
        /// Forwards to the cache, which returns the value together with a found flag.
        /// </summary>
        public (TValue value, bool found) GetMetaData<TValue>(string key, TValue defaultValue = default)
        {
            return this.MetaDataCache.Get(key, defaultValue);
        }
    }
}
