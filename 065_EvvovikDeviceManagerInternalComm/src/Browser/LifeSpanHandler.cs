using CefSharp;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Browser
{
    /// <summary>
    /// Popup handler of the embedded browser; the CefSharp stand-in opens no popups.
    /// </summary>
    public class LifeSpanHandler : ILifeSpanHandler
    {
    }
}
