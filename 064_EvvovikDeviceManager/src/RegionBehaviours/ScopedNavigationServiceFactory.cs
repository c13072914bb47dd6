/*
 * Builds a ScopedNavigationService for a given region manager. The local journal, the global
 * journal and the logger are resolved from the service locator on every Create call.
 */
using Evvovik.DeviceManager.API.Internal.Navigation;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using CommonServiceLocator;

namespace Evvovik.DeviceManager.RegionBehaviours
{
    using Prism.Regions;

    internal class ScopedNavigationServiceFactory
    {
        private readonly IServiceLocator _serviceLocator;

        public ScopedNavigationServiceFactory(IServiceLocator serviceLocator)
        {
            _serviceLocator = serviceLocator;
        }

        public IScopedNavigationService Create(IRegionManager regionManager)
        {
            // Whether each call gets a new NavigationJournal or a shared one depends on how the
            // container registers it.
            var navigationJournal = _serviceLocator.GetInstance<NavigationJournal>();
            var globalNavigationJournal = _serviceLocator.GetInstance<IGlobalNavigationJournal>();
            var logger = _serviceLocator.GetInstance<ILogger<ScopedNavigationService>>();
            return new ScopedNavigationService(regionManager, navigationJournal, globalNavigationJournal, logger);
        }
    }
}
