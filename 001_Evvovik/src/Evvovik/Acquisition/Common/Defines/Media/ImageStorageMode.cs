using Evvovik.Api.AppServices.Latest.Types.Media;

// ReSharper disable once CheckNamespace - as designed
namespace Evvovik.Acquisition.Common.Defines.Media
{
    /// <summary>
    /// SINGLEFRAME is 0 and is the default storage mode.
    /// </summary>
    public enum ImageStorageMode
    {
        SINGLEFRAME = 0,
        MULTIFRAME,
        PACKAGE,
        DICOMDIR
    }
}
