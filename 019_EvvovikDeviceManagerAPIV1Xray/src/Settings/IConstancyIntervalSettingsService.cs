using System;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.API.V1.Xray.Storage;

namespace Evvovik.DeviceManager.API.V1.Xray.Settings
{
    /// <summary>
    /// Resolves interval settings by registration type key and raises change notifications for the
    /// stored ConstancyIntervalSettings.
    /// </summary>
    public interface IConstancyIntervalSettingsService
    {
        /// <summary>
        /// Resolves an interval setting based on its typeKey.
        /// </summary>
        /// <remarks>
        /// Under normal circumstances, this should never return null. However, to guard against possible
        /// type key mismatches and migration problems, the possibility to return null has been incorporated.
        /// </remarks>
        /// <param name="typeKey">the type key</param>
        /// <returns>the typed interval - null, if the type key could not be resolved to an existing interval setting</returns>
        IntervalSetting RetrieveIntervalSetting(Guid typeKey);

        /// <summary>
        /// Subscribes an action that is invoked when there is a change in the underlying settings object.
        /// </summary>
        /// <param name="action">the action to invoke</param>
        void SubscribeSettingsChanged(SettingsChangedHandler<ConstancyIntervalSettings> action);

        /// <summary>
        /// Unsubscribes an action that is no longer invoked on change in the underlying settings object.
        /// </summary>
        /// <param name="action">the action to remove</param>
        void UnSubscribeSettingsChanged(SettingsChangedHandler<ConstancyIntervalSettings> action);
    }
}
