using CefSharp;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Browser
{
    /// <summary>
    /// Context menu handler of the embedded browser; the CefSharp stand-in shows no context menu.
    /// </summary>
    public class MenuHandler : IContextMenuHandler
    {
    }
}
