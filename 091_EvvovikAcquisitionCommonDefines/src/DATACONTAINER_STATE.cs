/*
 * Lifecycle states of a data container, with unknown set to -1.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public enum DATACONTAINER_STATE
    {
        unknown = -1,
        initialized = 0,
        working = 1,
        ready = 2,
        finished = 3
    }
}
