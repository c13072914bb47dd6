/*
 * Storage layout for images, numbered zero to three from SINGLEFRAME.
 */
namespace Evvovik.Acquisition.Common.Defines.Media
{
    public enum ImageStorageMode
    {
        SINGLEFRAME,
        MULTIFRAME,
        PACKAGE,
        DICOMDIR
    }
}
