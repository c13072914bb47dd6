namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Browser
{
    /// <summary>
    /// Bound to page scripts as "deviceManager"; a page raises IWebViewService.WebPageEvent
    /// through it.
    /// </summary>
    public class DevManBoundObject
    {
        private readonly BrowserHostControlOptions _browserHostControlOptions;

        public DevManBoundObject(BrowserHostControlOptions browserHostControlOptions)
        {
            _browserHostControlOptions = browserHostControlOptions;
        }

        public void InvokeEvent(string eventName)
        {
            _browserHostControlOptions.InvokeEvent(eventName);
        }
    }
}
