/*
 * Serializable multi-order marker with explicit values: None 0, Start 1, Stop 2.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines.Order
{
    [Serializable]
    public enum MultiOrderType
    {
        None = 0,
        Start = 1,
        Stop = 2
    }
}
