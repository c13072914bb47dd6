/*
 * Serializable order context with explicit values zero to three, Default being zero.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines.Order
{
    [Serializable]
    public enum OrderContextType
    {
        Default = 0,
        Sidexis = 1,
        MultiSL = 2,
        Standalone = 3
    }
}
