/*
 * Kinds of data container, numbered from zero without gaps.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public enum DATACONTAINER_TYPE
    {
        standardexposure = 0,
        service = 1,
        swupdate = 2,
        statusport = 3,
        networkconfig = 4
    }
}
