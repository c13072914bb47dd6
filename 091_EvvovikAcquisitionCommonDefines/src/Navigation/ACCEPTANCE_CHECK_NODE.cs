/*
 * Serializable acceptance check navigation nodes, numbered consecutively from 1, with Unknown as
 * zero and the default; entries branch into 2D Pan and Ceph and into 3D Din and Norm.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines.Navigation
{
    [Serializable]
    public enum ACCEPTANCE_CHECK_NODE
    {
        Unknown = 0,
        Acceptance = 1,
        Acceptance_2D = 2,
        Acceptance_2DPanDose = 3,
        Acceptance_2DPan = 4,
        Acceptance_2DCephDose = 5,
        Acceptance_2DCeph = 6,
        Acceptance_3D_Din = 7,
        Acceptance_3DDoseDin = 8,
        Acceptance_3DDin = 9,
        Acceptance_3D_Norm = 10,
        Acceptance_3DDoseNorm = 11,
        Acceptance_3DNorm = 12
    }
}
