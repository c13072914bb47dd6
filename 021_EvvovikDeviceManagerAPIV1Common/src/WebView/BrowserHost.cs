namespace Evvovik.DeviceManager.API.V1.Common.WebView
{
    using System;
    using System.Windows.Controls;

    /// <summary>
    /// Defines the base <see cref="Grid" />  to use an inner webview GUI Control
    /// inside. WPF offers a <see cref="Border" /> as default parent <see cref="Panel" />
    /// to wrap the WebView inside, but for different reasons this is undesired for this use case.
    /// Therefore this custom <see cref="Panel" /> type was created to have same functionalities.
    /// </summary>
    public abstract class BrowserHost : Grid, IDisposable
    {
        /// <summary>
        /// Cleans up the resources used.
        /// </summary>
        public abstract void Dispose();
    }
}
