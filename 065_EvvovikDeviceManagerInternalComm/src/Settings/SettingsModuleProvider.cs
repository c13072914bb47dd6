using System.Collections.Generic;
using System.Linq;

using Evvovik.DeviceManager.API.V1.Common.Modularity;
using Evvovik.DeviceManager.API.V1.Common.Settings;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Settings
{
    /// <summary>
    /// Provides <see cref="SettingsModule"/>s.
    /// </summary>
    public class SettingsModuleProvider : ISettingsModuleProvider
    {
        /// <summary>
        /// Filled once in the constructor and not changed afterwards.
        /// </summary>
        private readonly IList<SettingsModule> _settingsModules = new List<SettingsModule>();

        /// <summary>Initializes a new instance of the <see cref="SettingsModuleProvider" /> class.</summary>
        /// <param name="settingsViews">The <see cref="ISettingsView"/>s to create <see cref="SettingsModule"/>s for.</param>
        /// <param name="container">The container to resolve the dependencies for each view.</param>
        public SettingsModuleProvider(IEnumerable<ISettingsView> settingsViews, IIoCContainer container)
        {
            // One module per view, kept in the order given. Views of the same type each get their
            // own entry.
            foreach (var settingsView in settingsViews)
            {
                var settingsModule = new SettingsModule(settingsView);
                _settingsModules.Add(settingsModule);
            }
        }

        /// <summary>
        /// Gets all the <see cref="SettingsModule"/>s.
        /// </summary>
        /// <returns>A list of the belonging <see cref="SettingsModule"/>s.</returns>
        public List<SettingsModule> GetSettingsModules()
        {
            // Returns a new sorted copy on each call. OrderBy is stable, so modules with equal
            // hints keep their registration order.
            return _settingsModules.OrderBy(it => it.OrderHint).ToList();
        }

        /// <summary>
        /// Gets the <see cref="SettingsModule"/> type that is equal to the <paramref name="settingsViewType"/>.
        /// </summary>
        /// <param name="settingsViewType">The type of the <see cref="SettingsModule"/>.</param>
        /// <returns>The <see cref="SettingsModule"/>.</returns>
        public SettingsModule GetSettingsModule(System.Type settingsViewType)
        {
            SettingsModule result = null;

            // The Any check only skips the query, since an empty list yields null either way.
            // SingleOrDefault returns null when nothing matches and throws when two modules share
            // the view type.
            if (_settingsModules.Any())
            {
                result = _settingsModules.Where(s => s.Type == settingsViewType).SingleOrDefault();
            }

            return result;
        }
    }
}
