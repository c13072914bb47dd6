/*
 * A facade over a scoped navigation service that fills in defaults before delegating. Overloads
 * without a region name target RegionNames.WorkspaceRegion, and overloads without parameters pass
 * a new empty NavigationParameters. Generic overloads pass typeof(T). Every member ends in a call
 * on the wrapped service, so this class keeps no state of its own. Navigation by string
 * registration name is not supported.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Evvovik.DeviceManager.API.Internal;
using Evvovik.DeviceManager.API.V1.Common.Navigation;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Navigation
{
	public class NavigationService : INavigationService, IScopedNavigationService
    {
        private readonly IScopedNavigationService _mainNavigationService;

        public NavigationService(IScopedNavigationService scopedNavigationService)
        {
            _mainNavigationService = scopedNavigationService;
        }

        public bool RequestNavigate<T>() where T : FrameworkElement
        {
			// Example: RequestNavigate<V>() becomes RequestNavigate(typeof(V), empty parameters),
			// which then targets the workspace region.
			return RequestNavigate(typeof(T), new NavigationParameters());
		}

		public bool RequestNavigate<T>(string navigationOutletName) where T : FrameworkElement
		{
			// Goes through the (Type, string) overload, which supplies empty parameters.
			return RequestNavigate(typeof(T), navigationOutletName);
		}

		public bool RequestNavigate<T>(NavigationParameters parameters) where T: FrameworkElement
		{
			return RequestNavigate(typeof(T), parameters);
		}

		public bool RequestNavigate<T>(string navigationOutletName, NavigationParameters parameters) where T : FrameworkElement
		{
			return RequestNavigate(typeof(T), navigationOutletName, parameters);
		}

		/// <summary>
		/// The only generic overload that passes persistInHistory. The others use the wrapped
		/// service's three-argument RequestNavigate.
		/// </summary>
		public bool RequestNavigate<T>(string navigationOutletName, NavigationParameters navigationParameters, bool persistInHistory) where T : FrameworkElement
		{
			return _mainNavigationService.RequestNavigate(typeof(T), navigationOutletName, navigationParameters, persistInHistory);
		}

		public bool RequestNavigate(Type viewType)
        {
			return RequestNavigate(viewType, new NavigationParameters());
		}

        public bool RequestNavigate(Type viewType, string navigationOutletName)
		{
			return RequestNavigate(viewType, navigationOutletName, new NavigationParameters());
		}

        [Obsolete]
		public bool RequestNavigate(string viewRegistrationName, NavigationParameters parameters)
		{
			// Both string-name overloads always throw, so callers must navigate by view type.
			throw new NotSupportedException();
		}

        [Obsolete]
		public bool RequestNavigate(string viewRegistrationName)
		{
			throw new NotSupportedException();
		}

        public bool RequestNavigate(Type viewType, NavigationParameters parameters)
		{
			// The workspace default is applied here, so every overload that omits a region name
			// ends up in the workspace region.
			return _mainNavigationService.RequestNavigate(viewType, RegionNames.WorkspaceRegion, parameters);
		}

		public bool RequestNavigate(Type viewType, string navigationOutletName, NavigationParameters parameters)
		{
			return _mainNavigationService.RequestNavigate(viewType, navigationOutletName, parameters);
		}

		public bool RequestNavigate(Type viewType, string navigationRegionName, NavigationParameters parameters, bool persistInHistory)
		{
			return _mainNavigationService.RequestNavigate(viewType, navigationRegionName, parameters, persistInHistory);
		}

		public bool GoBack(string navigationRegionName)
		{
			return _mainNavigationService.GoBack(navigationRegionName);
		}

		public bool CanGoBack(string navigationRegionName)
		{
			return _mainNavigationService.CanGoBack(navigationRegionName);
		}

		public bool GoBack()
        {
            // The parameterless GoBack, CanGoBack and GetActiveViews all use the workspace region,
            // which matches the default used for navigation.
            return GoBack(RegionNames.WorkspaceRegion);
        }

        public bool CanGoBack()
        {
            return CanGoBack(RegionNames.WorkspaceRegion);
        }

        public IEnumerable<object> GetActiveViews()
		{
			return GetActiveViews(RegionNames.WorkspaceRegion);
		}

		public IEnumerable<object> GetActiveViews(string navigationOutletName)
		{
			return _mainNavigationService.GetActiveViews(navigationOutletName);
		}

        public void ClearNavigationRegion(string navigationRegionName)
        {
            _mainNavigationService.ClearNavigationRegion(navigationRegionName);
        }
    }
}
