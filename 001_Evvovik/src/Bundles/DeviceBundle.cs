/*
 * Groups a bundle identifier, an enabled flag and tracked items, which the constructor sets
 * together.
 */
using System;
using System.Collections.Generic;
using Shopping;
using Tracking;

namespace Bundles
{
    public class DeviceBundle
    {
        public DeviceBundle(Guid bundleId, bool isEnabled, IEnumerable<TrackedItem> items)
        {
            BundleId = bundleId;
            IsEnabled = isEnabled;
            Items = items;
        }

        public Guid BundleId { get; set; }

        public bool IsEnabled { get; set; }

        public IEnumerable<TrackedItem> Items { get; set; }

        /// <summary>
        /// The constructor does not set this, so it stays null until assigned separately.
        /// </summary>
        public IEnumerable<Basket> BundleItems { get; set; }
    }
}
