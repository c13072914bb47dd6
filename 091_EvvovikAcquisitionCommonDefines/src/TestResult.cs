/*
 * Serializable test outcome, with Undefined as zero and the default.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public enum TestResult
    {
        Undefined = 0,
        Failed = 1,
        Passed = 2
    }
}
