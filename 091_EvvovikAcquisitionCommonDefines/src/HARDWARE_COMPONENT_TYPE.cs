/*
 * Hardware component kinds run from 1 to 6, so no member has the default value 0.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public enum HARDWARE_COMPONENT_TYPE
    {
        Unknown = 0x01,
        Sensor,
        Diaphragm,
        Tube,
        Generator,
        DX6
    }
}
