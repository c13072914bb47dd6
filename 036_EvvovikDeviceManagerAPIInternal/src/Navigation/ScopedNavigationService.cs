using Prism.Regions;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.Common.Tools.Threading;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using INavigationAware = Evvovik.DeviceManager.API.V1.Common.Navigation.INavigationAware;
using NavigationParameters = Evvovik.DeviceManager.API.V1.Common.Navigation.NavigationParameters;

namespace Evvovik.DeviceManager.API.Internal.Navigation
{
    /// <summary>
    /// Provides scoped navigation services.
    /// </summary>
    public class ScopedNavigationService : IScopedNavigationService
    {
        /// <summary>
        /// Constructs a new <see cref="ScopedNavigationService"/>.
        /// </summary>
        /// <param name="regionManager">Internal prism regionmanager.</param>
        /// <param name="navigationJournal">Navigation journal that information about former views are recorded in.</param>
        /// <param name="globalNavigationJournal">Global navigation journal, that is used for navigation in the hamburger menu.</param>
        /// <param name="logger">Logger.</param>
        public ScopedNavigationService(IRegionManager regionManager, NavigationJournal navigationJournal, IGlobalNavigationJournal globalNavigationJournal, ILogger<ScopedNavigationService> logger)
        {
            _regionManager = regionManager;
            _navigationJournal = navigationJournal;
            _globalNavigationJournal = globalNavigationJournal;
            _log = logger;
            // When a region is removed, its remaining views are cleared from the region manager.
            _regionManager.Regions.CollectionChanged += RegionsOnCollectionChanged;
        }

        private void RegionsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // OldItems holds only the removed regions for a Remove action.
                foreach (IRegion region in e.OldItems)
                {
                    region.RemoveAll();
                }
            }
        }

        /// <summary>
        /// Requests navigation to a view.
        /// The navigation will be recorded in the navigation history.
        /// </summary>
        /// <typeparam name="TView">View type that is navigated to.</typeparam>
        /// <param name="navigationRegionName">region name for navigation. See <see cref="RegionNames"/>.</param>
        /// <returns>True if navigation succeeded.</returns>
        public bool RequestNavigate<TView>(string navigationRegionName)
            where TView : FrameworkElement
        {
            return RequestNavigate(typeof(TView), navigationRegionName);
        }

        /// <summary>
        /// Requests navigation to a view.
        /// The navigation will be recorded in the navigation history.
        /// </summary>
        /// <typeparam name="TView">View type that is navigated to.</typeparam>
        /// <param name="navigationRegionName">Region name for navigation. See <see cref="RegionNames"/>.</param>
        /// <param name="parameters">Parameters that may be passed to the target viewmodel ("SetPatient", "SetImage").</param>
        /// <returns>True if navigation succeeded.</returns>
        public bool RequestNavigate<TView>(string navigationRegionName, NavigationParameters parameters)
            where TView : FrameworkElement
        {
            return RequestNavigate(typeof(TView), navigationRegionName, parameters);
        }

        /// <summary>
        /// Requests navigation to a view.
        /// </summary>
        /// <typeparam name="TView">View type that is navigated to.</typeparam>
        /// <param name="navigationRegionName">Region name for navigation. See <see cref="RegionNames"/>.</param>
        /// <param name="navigationParameters">Parameters that may be passed to the target viewmodel ("SetPatient", "SetImage").</param>
        /// <param name="persistInHistory">Specifies if it should be marked in the history for back/history-page.</param>
        /// <returns>True if navigation succeeded.</returns>
        public bool RequestNavigate<TView>(string navigationRegionName, NavigationParameters navigationParameters,
            bool persistInHistory) where TView : FrameworkElement
        {
            return RequestNavigate(typeof(TView), navigationRegionName, navigationParameters, persistInHistory);
        }

        /// <summary>
        /// Requests navigation to a view.
        /// The navigation will be recorded in the navigation history.
        /// </summary>
        /// <param name="viewType">View type that is navigated to.</param>
        /// <param name="navigationRegionName">Region name for navigation. See <see cref="RegionNames"/>.</param>
        /// <returns>True if navigation succeeded.</returns>
        public bool RequestNavigate(Type viewType, string navigationRegionName)
        {
            return RequestNavigate(viewType, navigationRegionName, new NavigationParameters());
        }

        /// <summary>
        /// Requests navigation to a view.
        /// The navigation will be recorded in the navigation history.
        /// </summary>
        /// <param name="viewType">View type that is navigated to.</param>
        /// <param name="navigationRegionName">Region name for navigation. See <see cref="RegionNames"/>.</param>
        /// <param name="parameters">Parameters that may be passed to the target viewmodel ("SetPatient", "SetImage").</param>
        /// <returns>True if navigation succeeded.</returns>
        public bool RequestNavigate(Type viewType, string navigationRegionName, NavigationParameters parameters)
        {
            return RequestNavigate(viewType, navigationRegionName, parameters, true);
        }

        /// <summary>
        /// Requests navigation to a view.
        /// </summary>
        /// <param name="viewType">View type that is navigated to.</param>
        /// <param name="navigationRegionName">Region name for navigation. See <see cref="RegionNames"/>.</param>
        /// <param name="parameters">Parameters that may be passed to the target viewmodel ("SetPatient", "SetImage").</param>
        /// <param name="persistInHistory">Specifies if it should be marked in the history for back/history-page.</param>
        /// <returns>True if navigation succeeded.</returns>
        public bool RequestNavigate(Type viewType, string navigationRegionName, NavigationParameters parameters, bool persistInHistory)
        {
            _log.Info($"Requesting navigation to {viewType} with parameters: {parameters}");

            // Nothing is recorded or passed to views when the region navigation fails.
            if (InternalNavigate(viewType, navigationRegionName) == false)
            {
                return false;
            }

            // Recording and parameter passing run on the UI thread because they read the region's
            // active views.
            UIDispatcherContext.Invoke(() =>
            {
                // Records before passing parameters, so the journal is updated before views react
                // in OnNavigatedTo.
                RecordInNavigationJournal(viewType, navigationRegionName, parameters, persistInHistory);
                PassNavigationParameters(navigationRegionName, parameters);
            });

            return true;
        }

        private bool InternalNavigate(Type viewType, string navigationRegionName)
        {
            // The flag is only correct if Prism calls the callback before Invoke returns, that is,
            // when the navigation completes synchronously.
            var success = true;
            UIDispatcherContext.Invoke(() =>
            {
                _regionManager.RequestNavigate(navigationRegionName, new Uri($"{viewType}", UriKind.RelativeOrAbsolute), result =>
                {
                    if (result.Error == null)
                    {
                        return;
                    }

                    success = false;
                    _log.Error($"Navigation failed to view {viewType} in region {navigationRegionName}", result.Error);
                });
            });

            return success;
        }

        private void RecordInNavigationJournal(Type viewType, string navigationRegionName, NavigationParameters parameters, bool persistInHistory)
        {
            // record navigation for back
            if (persistInHistory == false)
            {
                return;
            }

            // One record is made per active view that opts in; views that do not implement
            // IJournalAware persist by default.
            foreach (var activeView in _regionManager.Regions[navigationRegionName].ActiveViews)
            {
                var wantsToPersist = MvvmHelpers.GetImplementerFromViewOrViewModel<IJournalAware>(activeView)?.PersistInHistory() ?? true;
                if (wantsToPersist == false)
                {
                    continue;
                }

                // The key joins region and view type, for example "WorkspaceRegion/My.View", so
                // the same view in different regions gives different entries.
                var key = new Uri($"{navigationRegionName}/{viewType}", UriKind.RelativeOrAbsolute);
                // Replaying the entry runs the same navigation again with the original parameters.
                _navigationJournal.RecordNavigation(key, () => RequestNavigate(viewType, navigationRegionName, parameters, persistInHistory));
            }
        }

        /// <summary>
        /// Tell the navigation service to go back.
        /// </summary>
        /// <param name="navigationRegionName">ignored, can be null.</param>
        /// <returns>True if navigate back succeeded and a destination exists.</returns>
        public bool GoBack(string navigationRegionName)
        {
            // Checks the local journal, but the back navigation itself goes through the global
            // journal.
            if (CanGoBack(navigationRegionName) == false)
            {
                return false;
            }

            return _globalNavigationJournal.GoBack();
        }

        /// <summary>
        /// Checks if the view navigation history has entries and we can go back.
        /// </summary>
        /// <param name="navigationRegionName">ignored, can be null.</param>
        /// <returns>True if there's an entry in the navigation history.</returns>
        public bool CanGoBack(string navigationRegionName)
        {
            // The region name is not used; there is one history across all regions.
            return _navigationJournal.CanGoBack();
        }
        private void PassNavigationParameters(string navigationRegionName, NavigationParameters parameters)
        {
            if (parameters == null)
            {
                _log.Debug("Creating new NavigationParameters");
                // Views always get a non-null parameters object.
                parameters = new NavigationParameters();
            }

            foreach (var activeView in _regionManager.Regions[navigationRegionName].ActiveViews)
            {
                var implementer = MvvmHelpers.GetImplementerFromViewOrViewModel<INavigationAware>(activeView);
                implementer?.OnNavigatedTo(parameters);
            }
        }

        /// <summary>
        /// Gets all currently active views from prism regionmanager. Only usable in the client.
        /// </summary>
        /// <param name="navigationRegionName">Navigation region names <see cref="RegionNames"/>.</param>
        /// <returns>list of viewmodels.</returns>
        public IEnumerable<object> GetActiveViews(string navigationRegionName)
        {
            if (_regionManager.Regions.ContainsRegionWithName(navigationRegionName))
            {
                return _regionManager.Regions[navigationRegionName].ActiveViews;
            }

            // A new empty list for an unknown region, so callers never get null.
            return new List<object>();
        }

        /// <summary>
        /// Clears a navigation region content.
        /// </summary>
        /// <param name="navigationRegionName">Region name.</param>
        public void ClearNavigationRegion(string navigationRegionName)
        {
            // An unknown region name is ignored.
            if (_regionManager.Regions.ContainsRegionWithName(navigationRegionName))
            {
                _regionManager.Regions[navigationRegionName].RemoveAll();
            }
        }

        private readonly IRegionManager _regionManager;
        private readonly NavigationJournal _navigationJournal;
        private readonly IGlobalNavigationJournal _globalNavigationJournal;
        private readonly ILogger _log;
    }
}
