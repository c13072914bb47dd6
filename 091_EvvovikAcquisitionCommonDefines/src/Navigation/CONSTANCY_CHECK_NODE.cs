/*
 * Serializable constancy check navigation nodes, numbered consecutively, with Unknown as zero and
 * the default; unlike the acceptance nodes, the 3D Din branch splits into Monthly and Yearly
 * nodes.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines.Navigation
{
    [Serializable]
    public enum CONSTANCY_CHECK_NODE
    {
        Unknown = 0,
        Constancy = 1,
        Constancy_2D = 2,
        Constancy_2DPan = 3,
        Constancy_2DCeph = 4,
        Constancy_3D_Din = 5,
        Constancy_Monthly = 6,
        Constancy_3DDinMonthly = 7,
        Constancy_Yearly = 8,
        Constancy_3DDiaphragmDinYearly = 9,
        Constancy_3DDoseDinYearly = 10,
        Constancy_3DDinYearly = 11,
        Constancy_3D_Norm = 12,
        Constancy_3DNorm = 13
    }
}
