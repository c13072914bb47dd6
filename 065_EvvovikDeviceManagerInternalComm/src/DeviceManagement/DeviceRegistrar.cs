/*
 * In-memory registry of devices identified by Uid, which reports every change through a
 * collection-changed event. All list access happens under one lock, and events are raised after
 * the lock is released, so handlers may call back into the registrar. Registering a device whose
 * Uid is already present replaces the old entry and raises Replace; otherwise the device is
 * appended and raises Add, with one event per device. Unregistering removes entries whose Uid
 * matches ignoring case and raises a single Remove event for the whole batch. Handlers run one at
 * a time, and a throwing handler is logged without stopping the others.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Evvovik.DeviceManager.API.Internal.DeviceManagement;
using Evvovik.DeviceManager.API.V1.Common.DeviceManagement;
using Evvovik.DeviceManager.API.V1.Common.Logging;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.DeviceManagement
{
    public class DeviceRegistrar : IDeviceRegistrar, IDeviceRegistrarInternal
    {

        private readonly ILogger _log;
        /// <summary>
        /// Guarded by _lock. The order is registration order, and a replaced device moves to the
        /// end because the old entry is removed and the new one appended.
        /// </summary>
        private readonly IList<IDevice> _devices = new List<IDevice>();
        private readonly object _lock = new object();


        public DeviceRegistrar(ILogger<DeviceRegistrar> logger)
        {
            _log = logger;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;


        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while other threads
        /// register or unregister devices.
        /// </summary>
        public IEnumerable<IDevice> GetDevices()
        {
            lock (_lock)
            {
                return _devices.ToList();
            }
        }

        /// <summary>
        /// Matches Uid with Equals, which is case-sensitive for strings, and returns null when no
        /// device matches.
        /// </summary>
        public IDevice GetDevice(string guid)
        {
            lock (_lock)
            {
                _log.Info($"Getting device with GUID {guid}");
                return _devices.FirstOrDefault(device => device.Uid.Equals(guid));
            }
        }

        /// <summary>
        /// A null device throws ArgumentException here, while the batch method throws
        /// ArgumentNullException.
        /// </summary>
        public void RegisterOrUpdateDevice(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentException($"Parameter must not be null", nameof(device));
            }

            InternalRegisterOrUpdate(new[] { device }, true);
        }

        public void RegisterOrUpdateDevices(IEnumerable<IDevice> devices)
        {
            if (devices == null)
            {
                throw new ArgumentNullException(nameof(devices));
            }

            // Materialised once so the input is enumerated only once, and an empty batch returns
            // without raising any event.
            var deviceList = devices.ToList();

            if (!deviceList.Any())
            {
                return;
            }

            InternalRegisterOrUpdate(deviceList, true);
        }

        /// <summary>
        /// Matching ignores case, unlike the ordinal comparison used when registering, and devices
        /// that are not registered are skipped. The lock is taken per device, so other threads may
        /// interleave between removals. A Remove event is raised even when nothing was removed,
        /// carrying an empty list.
        /// </summary>
        public void UnregisterDevices(IEnumerable<IDevice> toDelete)
        {
            var unregisteredDevices = new List<IDevice>();
            foreach (var device in toDelete)
            {
                lock (_lock)
                {
                    var registeredDevice =
                           _devices.SingleOrDefault(d => string.Equals(d.Uid, device.Uid, StringComparison.OrdinalIgnoreCase));

                    if (registeredDevice != null && _devices.Remove(registeredDevice))
                    {
                        unregisteredDevices.Add(registeredDevice);
                        _log.Info($"Unregistered device from Device Manager: {registeredDevice.Uid} | {registeredDevice.DeviceType} | {registeredDevice.DisplayName} ");
                    }
                }
            }

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, unregisteredDevices));
        }

        /// <summary>
        /// Each device is handled on its own: lookup, removal of the old entry and append happen
        /// under the lock, then the notification is raised outside it. Within one batch,
        /// registering A and then A2 with the same Uid gives Add(A) followed by Replace(A2, A). The
        /// shown callers always pass true for notifyClients.
        /// </summary>
        private void InternalRegisterOrUpdate(IEnumerable<IDevice> devices, bool notifyClients)
        {
            foreach (var device in devices)
            {
                var isUpdated = false;
                IDevice oldDevice;
                lock (_lock)
                {
                    oldDevice = _devices.SingleOrDefault(d => d.Uid == device.Uid);
                    if (oldDevice != null)
                    {
                        _devices.Remove(oldDevice);
                        _log.Info(
                            $"Updating old device from Device Manager (removed it): {oldDevice.Uid} | {oldDevice.DeviceType} | {oldDevice.DisplayName} ");
                        isUpdated = true;
                    }

                    _devices.Add(device);
                    _log.Info($"Registered device with Device Manager: {device.Uid} | {device.DeviceType} | {device.DisplayName} ");
                }

                if (notifyClients)
                {
                    if (isUpdated)
                    {
                        _log.Debug("Notifying clients of updated device");
                        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace,
                            device, oldDevice));
                    }
                    else
                    {
                        _log.Debug($"Notifying clients of added device");
                        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
                            device));
                    }
                }
            }
        }

        /// <summary>
        /// Invokes each subscriber separately from the invocation list, so a throwing handler is
        /// logged and the remaining handlers still run on the caller's thread.
        /// </summary>
        protected void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null)
            {
                foreach (NotifyCollectionChangedEventHandler nh in CollectionChanged.GetInvocationList())
                {
                    try
                    {
                        nh(this, e);
                    }
                    catch (Exception ex)
                    {
                        _log.Error($"Error in the event handler {nh.Method.Name}", ex);
                    }
                }
            }
        }
    }
}
