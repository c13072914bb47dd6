/*
 * Identifies a tracked item and whether it is active; IsActive defaults to false.
 */
using System;

namespace Tracking
{
    public class TrackedItem
    {
        public Guid TrackingId { get; set; }

        public bool IsActive { get; set; }
    }
}
