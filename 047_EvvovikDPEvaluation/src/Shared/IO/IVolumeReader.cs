/*
 * Reads one volume asynchronously from several file paths and returns it with a metadata cache and
 * typed access.
 */
using Evvovik.DataProcessing.Base.Interfaces;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Evvovik.DPEvaluation.Shared.IO
{
    public interface IVolumeReader
    {
        Task<IVolumeWithMetaData> ReadVolumeAsync(IEnumerable<string> paths);
    }

    public interface IVolumeWithMetaData
    {
        IMetaDataCache MetaDataCache { get; }

        void AddMetaData<TValue>(string key, TValue value);
        (TValue value, bool found) GetMetaData<TValue>(string key, TValue defaultValue = default);
        /// <summary>
        /// HasPrecision and AsVolume both take the element type as a type argument, so a caller can
        /// test a precision before requesting that typed volume view.
        /// </summary>
        bool HasPrecision<TPrecision>();
        IVolume<TPrecision> AsVolume<TPrecision>();
    }
}
