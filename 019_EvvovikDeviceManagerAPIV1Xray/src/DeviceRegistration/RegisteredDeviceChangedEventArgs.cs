using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvovik.DeviceManager.API.V1.Xray.Types.Device;

namespace Evvovik.DeviceManager.API.V1.Xray.DeviceRegistration
{
    /// <summary>
    /// Carries the collection-change kind together with the affected device registrations.
    /// </summary>
    public class RegisteredDeviceChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Reuses the NotifyCollectionChangedAction values, so consumers can read this like a
        /// collection-change notification.
        /// </summary>
        public NotifyCollectionChangedAction Action { get; set; }
        
        /// <summary>
        /// Gets or sets the items that were modified during the action.
        /// </summary>
        public IEnumerable<RegisteredDeviceInfo> NewItems { get; set; }

        /// <summary>
        /// Gets or sets the items that were modified during the remove action.
        /// </summary>
        public IEnumerable<RegisteredDeviceInfo> OldItems { get; set; }
    }
}
