using System.IO;
using System.Threading.Tasks;

namespace Evvovik.DeviceManager.API.V1.Xray.Storage
{
    /// <summary>
    /// Interface for a service access globally available application settings.
    /// </summary>
    public interface IGlobalConfigurationService
    {
        /// <summary>
        /// Gets stored settings.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        Task<Stream> GetSettingsAsync(string key);

        /// <summary>
        /// Gets stored settings.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        Task<T> GetSettingsAsync<T>(string key);

        /// <summary>
        /// Stores global application settings to the object store.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        Task StoreSettingsAsync(string key, Stream settings);

        /// <summary>
        /// Stores global application settings to the object store.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        Task StoreSettingsAsync<T>(string key, T settings);
    }
}
