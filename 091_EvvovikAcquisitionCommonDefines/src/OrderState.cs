/*
 * Each order state is a single bit from 4 to 128, and the values 1, 2 and 32 have no name.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    using System;

    [Serializable]
    public enum OrderState
    {
        Scheduled = 4,
        Accepted = 8,
        InProgress = 0x10,
        Discontinued = 0x40,
        Completed = 0x80
    }
}
