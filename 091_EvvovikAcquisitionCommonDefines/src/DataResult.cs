/*
 * Abstract base for results, each naming its type through OrderResultType.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public abstract class DataResult
    {
        public abstract string OrderResultType { get; }
    }
}
