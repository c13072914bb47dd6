/*
 * Shows a single overlay view at a time in the overlay region and closes it when its view model
 * reports CloseOverlay as true. Showing and stopping both go through UIDispatcherContext. Showing
 * publishes OverlayRegisteredEvent(true), navigates the region, marks the overlay active, finds
 * the IOverlayDialog among the region's active views and subscribes to its property changes.
 * Stopping reverses this: it detaches the handler, resets IsOverlayActive, clears the region and
 * publishes false. _isStopped turns repeated stops into no-ops until the next show.
 */
using System;
using System.ComponentModel;
using Evvovik.DeviceManager.API.Internal;
using Evvovik.DeviceManager.API.Internal.Events;
using Evvovik.DeviceManager.API.V1.Common.Interactivity;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.Common.Tools.Threading;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Interactivity
{
    public class OverlayService : IOverlayService
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// The delegate subscribed on the current dialog, kept so InternalStop can remove that
        /// exact instance.
        /// </summary>
        private PropertyChangedEventHandler _handler;
        private IOverlayDialog _overlayDialog;
        private readonly ILogger _log;

        private bool _isStopped;

        public OverlayService(IEventAggregator eventAggregator, INavigationService navigationService, ILoggerFactory loggerFactory)
        {
            _navigationService = navigationService;
            _eventAggregator = eventAggregator;
             _log = loggerFactory.GetLogger(GetType());
        }

      
        /// <summary>
        /// Set true during a show and false on stop; a show while it is true throws
        /// DuplicateOverlayException.
        /// </summary>
        public bool IsOverlayActive { get; set; }

        public void ShowOverlay<TOverlayView>() where TOverlayView : System.Windows.FrameworkElement
        {
            ShowOverlay<TOverlayView>(new NavigationParameters());
        }

        public void ShowOverlay<TOverlayView>(NavigationParameters navigationParameters) where TOverlayView : System.Windows.FrameworkElement
        {
			UIDispatcherContext.Invoke(() => InternalShowOverlay<TOverlayView>(navigationParameters));
        }

        private void InternalShowOverlay<TOverlayView>(NavigationParameters navigationParameters) where TOverlayView : System.Windows.FrameworkElement
        {
            if (IsOverlayActive)
            {
                throw new DuplicateOverlayException("There is already an overlay currently displayed. Only one overlay can be displayed at a time.");
            }

            _log.Info($"Trying to show overlay [{typeof(TOverlayView)} with parameters {navigationParameters} now.");

	        // Reset first so that a stop triggered during this show, including the failure path
	        // below, actually runs.
	        _isStopped = false;
            _eventAggregator.GetEvent<OverlayRegisteredEvent>().Publish(true);
            _navigationService.RequestNavigate<TOverlayView>(RegionNames.OverlayRegion, navigationParameters);

            // Marked active before the dialog lookup, so a failed lookup is torn down by
            // StopOverlay like any active overlay.
            IsOverlayActive = true;

            try
            {
                _overlayDialog = GetOverlayDialogImplementer();
            }
            catch (ArgumentException ex)
            {
                _log.Error($"Could not open the requested overlay dialog {typeof(TOverlayView)}", ex);
                // A view without IOverlayDialog is cleared again and the overlay reset, and no
                // exception reaches the caller; only ArgumentException is caught here.
                StopOverlay();
                return;
            }
            _handler = RegisterDialogResult(_overlayDialog);
        }

        public void StopOverlay()
        {
            UIDispatcherContext.Invoke(InternalStop);
        }

        private void InternalStop()
        {
	        if (_isStopped)
	        {
		        return;
	        }

            _log.Info($"Trying to stop overlay now. Currently displayed overlay [{_overlayDialog?.GetType()}]");

			// _overlayDialog is null when the lookup failed, and then there is nothing to
			// unsubscribe.
			UnregisterDialogResult(_overlayDialog, _handler);
            _overlayDialog = null;

            IsOverlayActive = false;
            _navigationService.ClearNavigationRegion(RegionNames.OverlayRegion);
            _eventAggregator.GetEvent<OverlayRegisteredEvent>().Publish(false);

	        _isStopped = true;
        }

        private IOverlayDialog GetOverlayDialogImplementer()
        {
            var viewModels = _navigationService.GetActiveViews(RegionNames.OverlayRegion);
            return GetFirstViewModel(viewModels);
        }

        private void UnregisterDialogResult(IOverlayDialog viewModel, PropertyChangedEventHandler handler)
        {
            if (viewModel != null)
            {
                viewModel.PropertyChanged -= handler;
            }
        }

        /// <summary>
        /// Subscribes a local function that captures viewModel and returns that same delegate so it
        /// can be removed later. The overlay stops only when a CloseOverlay change is raised and
        /// its value is true; a change to false is ignored.
        /// </summary>
        private PropertyChangedEventHandler RegisterDialogResult(IOverlayDialog viewModel)
        {
            viewModel.PropertyChanged += HandlePropertyChanged;

            return HandlePropertyChanged;

            void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == nameof(viewModel.CloseOverlay))
                {
                    if (viewModel.CloseOverlay)
                    {
                        StopOverlay();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first non-null result of GetImplementerFromViewOrViewModel over the active
        /// views. An empty region or no match throws ArgumentException, which InternalShowOverlay
        /// turns into a stop.
        /// </summary>
        private IOverlayDialog GetFirstViewModel(System.Collections.Generic.IEnumerable<object> views)
        {
            foreach (var view in views)
            {
                var result = view.GetImplementerFromViewOrViewModel<IOverlayDialog>();

                if (result != null)
                {
                    return result;
                }
            }

            throw new ArgumentException($"Only dialogs that implement {typeof(IOverlayDialog)} are supported.");
        }
    }
}
