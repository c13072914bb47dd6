/*
 * Serializable sex value with UNKNOWN as zero, the default.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public enum Sex
    {
        UNKNOWN,
        MALE,
        FEMALE
    }
}
