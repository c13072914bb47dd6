/*
 * Holds the application-wide current device and service-mode flag and exposes both as bindable
 * properties. A device becomes current through SetCurrentDevice, which also takes a close
 * callback. CloseCurrentDevice asks the change manager before clearing the device, so unsaved
 * edits can block the close. The device registrar's collection events keep CurrentDevice pointing
 * at the newest instance of the same device. Service mode is entered with a password derived from
 * today's date.
 */
using System.Collections.Specialized;
using Evvovik.DeviceManager.API.Internal.DeviceManagement;
using Evvovik.DeviceManager.API.V1.Common;
using Evvovik.DeviceManager.API.V1.Common.DeviceManagement;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.Common.Tools.Mvvm;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.PluginServices
{
    public class ApplicationState : BindableBase, IApplicationState
    {
        private readonly IChangeManager _changeManager;
        private readonly ILogger _log;
        private System.Action _onDeviceClose;
        private bool _isInServiceMode;
        private IDevice _currentDevice;

        public ApplicationState(ILoggerFactory loggerFactory, IChangeManager changeManager, IDeviceRegistrarInternal deviceRegistrar)
        {
            _changeManager = changeManager;
            _log = loggerFactory.GetLogger(GetType());
            deviceRegistrar.CollectionChanged += DeviceRegistrarOnCollectionChanged;
        }

        /// <summary>
        /// Only Replace actions are handled. When the registrar swaps in a new object whose Uid
        /// matches the current device, that object becomes CurrentDevice, so bindings see the
        /// refreshed instance. Adds, removes and resets leave CurrentDevice as it is.
        /// </summary>
        private void DeviceRegistrarOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (IDevice device in e.NewItems)
                {
                    if (CurrentDevice != null && CurrentDevice.Uid == device.Uid)
                    {
                        CurrentDevice = device;
                        break;
                    }
                }
            }
        }

        public bool IsInServiceMode
        {
            get => _isInServiceMode;
            private set => SetProperty(ref _isInServiceMode, value);
        }

        public IDevice CurrentDevice
        {
            get => _currentDevice;
            private set => SetProperty(ref _currentDevice, value);
        }

        public void SetCurrentDevice(IDevice device, System.Action onDeviceClose)
        {
            // Both arguments are required, and a null for either raises ArgumentException rather
            // than ArgumentNullException.
            CurrentDevice = device ?? throw new System.ArgumentException("Parameter device must not be null");
            _onDeviceClose = onDeviceClose ?? throw new System.ArgumentException("Parameter onDeviceClose must not be null");
        }

        public void CloseCurrentDevice(bool executeOnClose = false)
        {
            if (CurrentDevice != null)
            {
                // IsOkayToLeave may prompt the user when changes are unsaved. A refusal leaves
                // both the device and its callback in place, so a later close can try again.
                if (!_changeManager.IsOkayToLeave())
                {
                    _log.Warn("Did not close current device as ChangeManager prevented it.");
                    return;
                }

                CurrentDevice = null;
                if (executeOnClose)
                {
                    _onDeviceClose?.Invoke();
                }
                // The callback is dropped whether or not it ran, so it fires at most once per
                // SetCurrentDevice.
                _onDeviceClose = null;
            }
        }

        public bool EnterServiceMode(string password)
        {
            if (!IsCorrectServicePassword(password))
            {
                _log.Error("Entered wrong password");
                // A wrong password does not leave service mode. The current flag is returned, so
                // it stays true if already entered, and nothing in this class sets it back to
                // false.
                return IsInServiceMode;
            }

            IsInServiceMode = true;
            _log.Info($"Entered service mode: {IsInServiceMode}");
            return IsInServiceMode;
        }

        public bool IsCorrectServicePassword(string toCheck)
        {
            // string.Equals compares ordinally and case-sensitively, and a null argument yields
            // false.
            return GetCorrectPassword().Equals(toCheck);
        }

        /// <summary>
        /// The password is the local date as day and month digits, reversed, so it changes at local
        /// midnight. For 3 July, "ddMM" gives "0307" and the result is "7030".
        /// </summary>
        private string GetCorrectPassword()
        {
            System.DateTime test = System.DateTime.Now.Date;
            return Reverse(test.ToString("ddMM"));
        }

        private static string Reverse(string s)
        {
            char[] charArray = s.ToCharArray();
            System.Array.Reverse(charArray);
            return new string(charArray);
        }
    }
}
