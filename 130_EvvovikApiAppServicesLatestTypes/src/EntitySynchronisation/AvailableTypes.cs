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
        /// Each type has a bit of its own, so the values can be combined and tested as flags.
        /// </summary>
        Patient = 0x1,
        MediaBase = 0x2,
        Order = 0x8,
        Finding = 0x4,

        /// <summary>
        /// A high bit kept apart from the others.
        /// </summary>
        Undefined = 0x10000000
    }
}
