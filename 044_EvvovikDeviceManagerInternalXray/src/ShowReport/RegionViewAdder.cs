/*
 * Adds a view to a named Prism region after resolving it from the IoC container and passing it
 * navigation parameters first.
 */
using Prism.Regions;
using Evvovik.DeviceManager.API.V1.Common.Modularity;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.Common.Tools.Mvvm;

namespace Evvovik.DeviceManager.Internal.XrayModule.ShowReport
{
    public class RegionViewAdder
    {
        private readonly IIoCContainer _ioCContainer;

        private readonly IRegionManager _regionManager;

        public RegionViewAdder(IRegionManager regionManager, IIoCContainer ioCContainer)
        {
            _regionManager = regionManager;
            _ioCContainer = ioCContainer;
        }

        public void AddView<TViewType>(string regionName, NavigationParameters navigationParameters)
        {
            var view = _ioCContainer.Resolve<TViewType>();
            // The INavigationAware part may be the view itself or its view model; it receives the
            // parameters before the view enters the region, so its data is ready when the view is
            // shown.
            var navigationAware = view.GetImplementerFromViewOrViewModel<INavigationAware>();
            navigationAware.OnNavigatedTo(navigationParameters);
            _regionManager.Regions[regionName].Add(view);
        }
    }
}
