/*
 * Counts open modal dialogs and overlays reported through aggregated events, and exposes whether
 * the modal layer and the overlay should be shown. Each registration adds one and each
 * unregistration removes one, never going below zero.
 */
using Prism.Mvvm;
using Evvovik.DeviceManager.API.Internal.Events;

namespace Evvovik.DeviceManager.Shell
{
    public class ShellViewModel : BindableBase
    {
        private int _dialogCount;
        private int _overlayCount;

        /// <summary>
        /// Example: with one dialog open, an overlay registered and then unregistered leaves
        /// ShowOverlay false while ShowModalLayer stays true.
        /// </summary>
        public bool ShowModalLayer => _dialogCount > 0 || _overlayCount > 0;

        public bool ShowOverlay => _overlayCount > 0;

        public ShellViewModel(IEventAggregator eventAggregator)
        {
            // Handlers run on the UI thread, so the counters change and notifications are raised
            // there.
            eventAggregator.GetEvent<ModalDialogRegisteredEvent>().Subscribe(HandleDialogRegistration, DevManThreadOption.UIThread);
            eventAggregator.GetEvent<OverlayRegisteredEvent>().Subscribe(HandleOverlayRegistration, DevManThreadOption.UIThread);
        }

        private void HandleOverlayRegistration(bool registered)
        {
            if (registered)
            {
                _overlayCount++;
            }
            else if (_overlayCount > 0)
            {
                _overlayCount--;
            }

            RaisePropertyChanged(nameof(ShowOverlay));
            RaisePropertyChanged(nameof(ShowModalLayer));
        }

        private void HandleDialogRegistration(bool registered)
        {
            if (registered)
            {
                _dialogCount++;
            }
            else if (_dialogCount > 0)
            {
                _dialogCount--;
            }

            // ShowOverlay depends only on overlays, so dialog changes raise just this property.
            RaisePropertyChanged(nameof(ShowModalLayer));
        }
    }
}
