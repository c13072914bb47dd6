/*
 * Serializable software update navigation nodes, with Unknown as zero and the default.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines.Navigation
{
    [Serializable]
    public enum SOFTWARE_UPDATE_NODE
    {
        Unknown = 0,
        SoftwareUpdate = 1,
        SoftwareUpdate_AutomaticUpdate = 2
    }
}
