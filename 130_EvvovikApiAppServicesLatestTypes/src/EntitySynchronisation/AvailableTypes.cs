using System;

namespace Evvovik.Api.AppServices.Latest.Types.EntitySynchronisation
{
    /// <summary>
    /// The types currently implemented for the entity synchronisation
    /// </summary>
    [Flags]
    public enum AvailableTypes
    {
        /// <summary>
        /// Despite Flags, Order is 0x3, the same bits as Patient and MediaBase combined, so these
        /// values cannot be combined and tested as independent flags.
        /// </summary>
        Patient = 0x1,
        MediaBase = 0x2,
        Order = 0x3,
        Finding = 0x4,

        /// <summary>
        /// A high bit kept apart from the others.
        /// </summary>
        Undefined = 0x10000000
    }
}
