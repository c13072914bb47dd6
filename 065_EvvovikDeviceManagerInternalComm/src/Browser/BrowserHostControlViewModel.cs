/*
 * View model that owns a Chromium browser, points it at a URL or an in-memory PDF taken from
 * navigation parameters, and turns load and certificate failures into an error state the view
 * binds to. The constructor configures the browser and subscribes to its events, the request
 * handler's certificate errors and the main window's Closing event. OnNavigatedFrom removes those
 * subscriptions, asks the page to run its cleanup script, disposes the browser and clears the
 * injected options. Navigation is deferred until the browser is initialized, and the last URL is
 * kept so TryAgain can reload it. A window close is cancelled once so the cleanup script can run
 * before the window closes for real.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Evvovik.DeviceManager.API.V1.Common.Layout;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.Common.Tools.Commands;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.Common.Tools.Threading;
using Evvovik.DeviceManager.CoreModule.Resources.Properties;
using CefSharp;
using CefSharp.Wpf;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Browser
{
    public class BrowserHostControlViewModel : BindableBase, INavigationAware, IMarginAware
    {
        private readonly BrowserHostControlOptions _browserHostControlOptions;
        private readonly ILogger _logger;
        private DelegateCommand _backCommand;
        private bool _shouldDisplayMargin;
        private bool _isLoading = false;
        private bool _showBackButton;
        private Action _onGoBack;
        private string _lastUrl;
        private bool _closingHandled;
        private string _errorMessage;
        private string _errorDetails;
        private bool _isErrorState;

        public BrowserHostControlViewModel(ILoggerFactory loggerFactory, DevManBoundObject devManBoundObject, DownloadHandler downloadHandler, BrowserHostControlOptions browserHostControlOptions, DevManRequestHandler devManRequestHandler)
        {
            _browserHostControlOptions = browserHostControlOptions;
            _logger = loggerFactory.GetLogger(GetType());

            WebBrowser = new ChromiumWebBrowser { BrowserSettings = new BrowserSettings
            {
                Databases = CefState.Disabled,
                FileAccessFromFileUrls = CefState.Disabled,
                JavascriptAccessClipboard = CefState.Enabled,
                JavascriptCloseWindows = CefState.Enabled,
                JavascriptDomPaste = CefState.Disabled,
                LocalStorage = CefState.Enabled,
                Plugins = CefState.Enabled,
                WebSecurity = CefState.Enabled,
                WebGl = CefState.Enabled
            },
                MenuHandler = new MenuHandler(),
                DownloadHandler = downloadHandler,
                RequestHandler = devManRequestHandler,
                LifeSpanHandler = new LifeSpanHandler()
            };

            // Exposes devManBoundObject to page script under the name deviceManager; the true
            // argument is CefSharp's isAsync flag, so its methods are called asynchronously from
            // JavaScript and return promises.
            WebBrowser.JavascriptObjectRepository.Register("deviceManager", devManBoundObject, true, null);
            WebBrowser.SetValue(ChromiumWebBrowser.CanGoBackProperty, false);
            WebBrowser.SetValue(ChromiumWebBrowser.CanGoForwardProperty, false);
            
            // Backspace presses go through SuppressUnintendedNavigation before the browser sees
            // them.
            WebBrowser.PreviewKeyDown += SuppressUnintendedNavigation;
            WebBrowser.LoadingStateChanged += OnLoadingStateChanged;
            WebBrowser.LoadError += OnLoadError;

            // Certificate errors are raised by the request handler rather than through LoadError,
            // so they are wired separately; OnNavigatedFrom unsubscribes through the
            // RequestHandler property, which casts back to this same handler instance.
            devManRequestHandler.CertificateError += DevManRequestHandlerOnCertificateError;

            BackCommand = new DelegateCommand(GoBack);
            TryAgainCommand = new DelegateCommand(TryAgain);

            // Lets a window close be held back until page cleanup runs; this line throws if
            // Application.Current.MainWindow is null when the view model is built.
            Application.Current.MainWindow.Closing += MainWindowOnClosing;
        }

        /// <summary>
        /// Casts the browser's handler back to the concrete type; it is the devManRequestHandler
        /// assigned in the constructor unless WebBrowser.RequestHandler is replaced later.
        /// </summary>
        private DevManRequestHandler RequestHandler => (DevManRequestHandler)WebBrowser.RequestHandler;

        public ChromiumWebBrowser WebBrowser { get; set; }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public bool IsErrorState
        {
            get => _isErrorState;
            set => SetProperty(ref _isErrorState, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        public string ErrorDetails
        {
            get => _errorDetails;
            set => SetProperty(ref _errorDetails, value);
        } 

        public bool ShowBackButton
        {
            get => _showBackButton;
            set => SetProperty(ref _showBackButton, value);
        }

        public DelegateCommand BackCommand
        {
            get => _backCommand;
            set => SetProperty(ref _backCommand, value);
        }

        public DelegateCommand TryAgainCommand { get; set; }

        public bool UseDefaultMargin
        {
            get => _shouldDisplayMargin;
            set => SetProperty(ref _shouldDisplayMargin, value);
        }

        /// <summary>
        /// Reads the margin flag, the optional back callback, the URL and the PDF stream from the
        /// parameters; the back button is shown only when a callback was supplied.
        /// </summary>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            UseDefaultMargin = parameters.GetValue<bool>("BrowserHostKeys_SHOW_MARGIN");

            _onGoBack = parameters.GetValue<Action>("BrowserHostKeys_OnGoBack");
            ShowBackButton = _onGoBack != null;

            // Leaves any error from a previous navigation before the new load starts.
            ClearErrors();

            var url = parameters.GetValue<string>("BrowserHostKeys_URL");
            // ShowUrl returns true only when it rejected the URL and showed an error, which ends
            // the method here before any PDF is considered.
            if (!string.IsNullOrEmpty(url) && ShowUrl(url))
            {
                return;
            }

            // The PDF stream is optional; without one nothing further happens.
            var pdfStream = parameters.GetValue<MemoryStream>("BrowserHostKeys_PDF_STREAM");
            if (pdfStream != null)
            {
                ShowPdf(parameters, pdfStream);
            }
        }

        private void ClearErrors()
        {
            ErrorMessage = string.Empty;
            ErrorDetails = string.Empty;
            IsErrorState = false;
        }

        /// <summary>
        /// Returns true when it handled the request by showing an error and false after starting
        /// navigation. A relative path such as docs/page fails the absolute-URI check and produces
        /// the UriNotWellFormed details, while a full scheme-and-host URL is passed on to
        /// NavigateTo.
        /// </summary>
        private bool ShowUrl(string url)
        {
            if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                _logger.Error("The given uri is not well formed: " + url);
                ShowError(Resources.CouldNotConnect, string.Format(Resources.UriNotWellFormed, url));
                return true;
            }

            NavigateTo(url);
            return false;
        }

        /// <summary>
        /// Property updates are queued on the UI thread because this is called from browser and
        /// request-handler callbacks. IsLoading is cleared together with entering the error state,
        /// so loading and error are not both shown.
        /// </summary>
        private void ShowError(string errorMessage, string details = "")
        {
            UIDispatcherContext.BeginInvoke(() =>
            {
                ErrorMessage = errorMessage;
                ErrorDetails = details;
                IsLoading = false;
                IsErrorState = true;
            });
        }

        /// <summary>
        /// Serves the PDF bytes from memory by registering a resource handler for a synthetic URL
        /// built from the title, then navigates to it; a null title gives the URL ending in
        /// PdfViewer/.
        /// </summary>
        private void ShowPdf(NavigationParameters parameters, MemoryStream pdfStream)
        {
            var pdfTitle = parameters.GetValue<string>("BrowserHostKeys_PDF_TITLE");
            var url = "http://Evvovik.DeviceManager/PdfViewer/" + pdfTitle;

            WebBrowser.RegisterResourceHandler(url, pdfStream, "application/pdf");

            NavigateTo(url);
        }

        /// <summary>
        /// Event handlers are detached before the awaited cleanup, so no load, error or certificate
        /// callbacks reach this view model while the page script runs. The browser is disposed only
        /// after that attempt finishes.
        /// </summary>
        public async void OnNavigatedFrom()
        {
            Application.Current.MainWindow.Closing -= MainWindowOnClosing;

            RequestHandler.CertificateError -= DevManRequestHandlerOnCertificateError;
            WebBrowser.PreviewKeyDown -= SuppressUnintendedNavigation;
            WebBrowser.LoadingStateChanged -= OnLoadingStateChanged;
            WebBrowser.LoadError -= OnLoadError;

            await CleanupBrowser();
            WebBrowser?.Dispose();
            // Resets the injected options object to empty lists and drops its page-event
            // subscribers.
            _browserHostControlOptions.Clear();
        }

        /// <summary>
        /// Records the URL for TryAgain even when loading is deferred. If the browser is not
        /// initialized yet, a one-shot handler waits for IsBrowserInitializedChanged, loads the URL
        /// and then removes itself.
        /// </summary>
        private void NavigateTo(string url)
        {
            _lastUrl = url;
            void Navigate()
            {
                // Checked again inside because the handler runs on any change of the flag; if the
                // flag is not true, nothing loads.
                if (WebBrowser.IsBrowserInitialized)
                {
                    WebBrowser.Load(url);
                    _logger.Info("Loading url {url}", url);
                }
            }

            if (!WebBrowser.IsBrowserInitialized)
            {
                void HandleInitialization(object sender, DependencyPropertyChangedEventArgs args)
                {
                    Navigate();
                    // The handler removes itself after its first run, so each deferred NavigateTo
                    // loads its URL at most once.
                    WebBrowser.IsBrowserInitializedChanged -= HandleInitialization;
                }
                WebBrowser.IsBrowserInitializedChanged += HandleInitialization;
            }
            else
            {
                Navigate();
            }
        }

        private void GoBack()
        {
            _onGoBack?.Invoke();
        }

        /// <summary>
        /// A URL rejected by ShowUrl is never recorded in _lastUrl, so TryAgain then retries the
        /// URL from the previous navigation. For a PDF, it reloads the synthetic viewer URL
        /// registered in ShowPdf.
        /// </summary>
        private void TryAgain()
        {
            ClearErrors();
            NavigateTo(_lastUrl);
        }
        
        /// <summary>
        /// Once an error is showing, loading-state changes are ignored, so later browser events
        /// cannot set IsLoading back on over the error view.
        /// </summary>
        public void OnLoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            if (IsErrorState)
            {
                return;
            }

            IsLoading = e.IsLoading;
        }

        private void OnLoadError(object sender, LoadErrorEventArgs e)
        {
            if (e.ErrorCode == CefErrorCode.Aborted) // will abort when downloading something
            {
                return;
            }

            _logger.Error("Failed to load URL '{url}'. Error {code}: {errorText}", e.FailedUrl, e.ErrorCode,
                e.ErrorText);
            // The two client-certificate codes get a dedicated message; every other code gets the
            // generic server-offline message.
            switch (e.ErrorCode)
            {
                // client certificate without private key or rejected by the server
                case CefErrorCode.SslClientAuthCertNoPrivateKey:
                case CefErrorCode.BadSslClientAuthCert:
                    ShowError(Resources.CouldNotConnect, Resources.ClientCertInvalid);
                    break;
                default:
                    ShowError(Resources.CouldNotConnect, Resources.ServerOfflineTryAgain);
                    break;
            }
        }

        /// <summary>
        /// The error code passed in is not used; every certificate error shows the same
        /// remote-certificate message.
        /// </summary>
        private void DevManRequestHandlerOnCertificateError(object sender, CefErrorCode e)
        {
            ShowError(Resources.CouldNotConnect, Resources.RemoteCertInvalid);
        }
        
        /// <summary>
        /// Only Backspace is considered. Handled is set to the helper's result for the page's
        /// active element, and other keys pass through unchanged.
        /// </summary>
        private void SuppressUnintendedNavigation(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Back)
            {
                return;
            }

            e.Handled = BrowserHostControlHelpers.ActiveElementAcceptsTextInput(WebBrowser);
        }

        /// <summary>
        /// Intercepts the first close: the window is hidden, the close is cancelled and cleanup
        /// runs, and the continuation then closes the window on the UI thread. That second Closing
        /// passes straight through because _closingHandled is set. If an earlier handler already
        /// cancelled the close, this handler does nothing.
        /// </summary>
        private void MainWindowOnClosing(object sender, CancelEventArgs e)
        {
            if (e.Cancel || _closingHandled)
            {
                return;
            }
            
            Application.Current.MainWindow?.Hide();
            e.Cancel = true;
            _closingHandled = true;

            // ContinueWith runs whether CleanupBrowser completed or faulted, so the window is
            // closed in either case, and any exception from Close is swallowed.
            CleanupBrowser().ContinueWith(new Action<Task>(task =>  UIDispatcherContext.Invoke(new Action(() => {
                try
                {
                    Application.Current.MainWindow?.Close();
                }
                catch
                {
                    // ignored
                }
            }))));
        }

        /// <summary>
        /// Evaluates the script text DoCleanup in the page with a 500 ms limit. It returns at once
        /// if the main frame cannot run script, and exceptions from the evaluation are only logged.
        /// </summary>
        private async Task CleanupBrowser()
        {
            _logger.Info("Cleaning up browser");
            if (!WebBrowser.CanExecuteJavascriptInMainFrame)
            {
                _logger.Warn("Could not trigger cleanup function because main frame can not execute javascript at the moment.");
                return;
            }

            int timeout = 500;
            JavascriptResponse response = null;
            try
            {
                response = await WebBrowser.EvaluateScriptAsync(TimeSpan.FromMilliseconds(timeout), "DoCleanup");
                _logger.Info("Successfully executed website cleanup function.");
            }
            catch (Exception e)
            {
                _logger.Error(
                    $"Exception triggering cleanup function with timeout {timeout} msec: {e}");
            }

            // The response stays null when the evaluation threw, so that case logs this warning as
            // well as the earlier error.
            if (response == null || !response.Success)
            {
                _logger.Warn(
                    $"Error triggering cleanup function with timeout {timeout} msec: {response?.Message}");
            }
            else
            {
                _logger.Info(
                    "Successfully triggered cleanup function with timeout {timeout} msec",
                    timeout);
            }
        }
    }
}
