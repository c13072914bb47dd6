/*
 * Mutable options holding trusted thumbprints, request header providers and a page-event callback.
 * Clear resets all three, so a new instance starts with empty lists and no subscribers.
 * InvokeEvent raises the callback only when one is attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Browser
{
    public class BrowserHostControlOptions
    {
        public BrowserHostControlOptions()
        {
            Clear();
        }

        public IList<string> TrustedThumbprints { get; set; }

        public IList<RequestHeaderProvider> RequestHeaderProviders { get; set; }

        public bool HasRequestHeaders => RequestHeaderProviders != null && RequestHeaderProviders.Any();

        public event Action<string> WebPageEvent;

        public void Clear()
        {
            TrustedThumbprints = new List<string>();
            // Assigning null to the event field removes every subscriber at once.
            WebPageEvent = null;
            RequestHeaderProviders = new List<RequestHeaderProvider>();
        }

        public void InvokeEvent(string eventName)
        {
            WebPageEvent?.Invoke(eventName);
        }
    }
}
