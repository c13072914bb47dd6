/*
 * Stores typed values under string keys; Get takes a default value and returns a (value, found)
 * tuple.
 */
namespace Evvovik.DPEvaluation.Shared.IO
{
    public interface IMetaDataCache
    {
        void Add<T>(string key, T value);
        (T value, bool found) Get<T>(string key, T defaultValue = default);
    }
}
