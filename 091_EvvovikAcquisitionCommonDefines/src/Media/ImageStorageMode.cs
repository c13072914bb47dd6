namespace Evvovik.Acquisition.Common.Defines.Media
{
    public enum ImageStorageMode
    {
        SINGLEFRAME,
        MULTIFRAME,
        PACKAGE,
        DICOMDIR,
        Count,
        Forbidden,
        Archive,
        Overwrite,
        UseServerCfg
    }
}
