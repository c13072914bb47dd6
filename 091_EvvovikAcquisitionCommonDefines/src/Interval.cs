using System;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// These are used for order serialization in NewOrder
    /// </summary>
    [Serializable]
    public enum Interval
    {
        /// <summary>
        /// used for Acceptance
        /// </summary>
        Independent = 0,
        /// <summary>
        /// used for Constancy Monthly/Streak
        /// </summary>
        Monthly = 1,
        /// <summary>
        /// used for Constancy Yearly/Streak
        /// </summary>
        Yearly = 2,
        Weekly = 3,
    }
}
