using CefSharp;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Browser
{
    /// <summary>
    /// Download handler of the embedded browser; the CefSharp stand-in starts no downloads.
    /// </summary>
    public class DownloadHandler : IDownloadHandler
    {
    }
}
