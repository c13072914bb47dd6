/*
 * Declares a store of typed values keyed by string, with synchronous and Task-returning forms for
 * writing and reading, plus a per-type existence check.
 */
using System.Threading.Tasks;

namespace Evvovik.Acquisition.Common.DataStorage
{
    public interface IMetadata
    {
        Task AddOrReplaceAsync<T>(string key, T value);

        void AddOrReplace<T>(string key, T value);

        bool Contains<T>(string key);

        Task<T> GetAsync<T>(string key);

        T Get<T>(string key);
    }
}
