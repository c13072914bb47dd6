using System.Diagnostics;

namespace Evvovik.Api.AppServices.V4.Types.Media
{
    /// <summary>
    /// AnatomicRegions is an array, so the debugger shows its type name here, not its elements. The
    /// array may also be null.
    /// </summary>
    [DebuggerDisplay("AnatomicRegionsUpdateInfo " +
                     "AnatomicRegions = '{AnatomicRegions}'")]
    public class AnatomicRegionsUpdateInfo
    {
        /// <summary>
        /// Construct a new instance of a AnatomicRegionsUpdateInfo
        /// </summary>
        public AnatomicRegionsUpdateInfo() { }

        /// <summary>
        /// AnatomicRegionsUpdateInfo
        /// </summary>
        public string[] AnatomicRegions
        { get; set; }
    }

    /// <summary>
    /// Auto Correctional information for processing in the auto scan algorithm
    /// </summary>
    /// <example>
    /// Image 1 Image 2 Image 3
    /// undef   undef   undef
    /// 10      10      10
    /// 44,2    33,4    66      &lt;=== The AutoCal value, Average of (44,2 + 33,4 + 66) = 48
    /// .       .       .
    /// .       .       .
    /// .       .       .
    /// </example>
    [DebuggerDisplay("AutoCorrAcquisitionInfo " +
                     "AutoCal = '{AutoCal}'")]
    public class AutoCorrAcquisitionInfo
    {
        /// <summary>
        /// Construct a new instance of a AutoCorrAcquisitionInfo
        /// </summary>
        public AutoCorrAcquisitionInfo() { }

        /// <summary>
        /// AutoCal
        /// </summary>
        public double AutoCal
        { get; set; }
    }

}
