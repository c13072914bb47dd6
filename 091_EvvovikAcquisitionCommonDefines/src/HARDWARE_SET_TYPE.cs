/*
 * Hardware set kinds are numbered 1 to 4, so no member has value 0.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public enum HARDWARE_SET_TYPE
    {
        Unknown = 0x01,
        PAN     = 0x02,
        CEPH    = 0x03,
        THREEDEE= 0x04
    }
}
