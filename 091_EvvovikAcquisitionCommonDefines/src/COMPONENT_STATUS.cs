using System;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// The long base type sets the size of the stored value. Implicit values give 0 to 3 in the
    /// listed order.
    /// </summary>
    [Serializable]
    public enum COMPONENT_STATUS : long
    {
        /* HardWare: NOT plugged */
        UnPlugged = 0,	

        /* HardWare: plugged and Version ok */
        RequestedVersionIsEqual,	 

        /* HardWare: plugged but lower version */
        RequestedVersionIsLower,	

        /* HardWare: plugged but higher version */
        RequestedVersionIsHigher	
    }
}
