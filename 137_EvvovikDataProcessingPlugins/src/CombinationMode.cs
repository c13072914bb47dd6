/*
 * Declares a public enum with four members: Mean, Median, Min and Max.
 */
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Plugins.Utilities.Wrapper;

namespace Evvovik.DataProcessing.Plugins
{
    public enum CombinationMode
    {
        Mean,
        Median,
        Min,
        Max
    }
}
