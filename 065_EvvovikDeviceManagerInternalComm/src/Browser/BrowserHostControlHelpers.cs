using System;
using CefSharp.Wpf;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Browser
{
    public static class BrowserHostControlHelpers
    {
        private const string ActiveElementAcceptsTextInputScript =
            "(function() { var e = document.activeElement; if (!e) return false; var t = e.tagName.toLowerCase();" +
            " return e.isContentEditable || t === 'textarea' || (t === 'input' && !e.readOnly && !e.disabled); })();";

        /// <summary>
        /// Asks the page whether its focused element takes typed text; false when the page cannot
        /// run script or does not answer within 100 ms.
        /// </summary>
        public static bool ActiveElementAcceptsTextInput(ChromiumWebBrowser browser)
        {
            if (!browser.CanExecuteJavascriptInMainFrame)
            {
                return false;
            }

            var timeout = TimeSpan.FromMilliseconds(100);
            var task = browser.EvaluateScriptAsync(timeout, ActiveElementAcceptsTextInputScript);
            return task.Wait(timeout) && task.Result.Success && task.Result.Result is true;
        }
    }
}
