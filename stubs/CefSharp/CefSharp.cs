// Stand-in for CefSharp.Wpf (package and native CEF not available here). The embedded Chromium is not
// rebuilt: ChromiumWebBrowser shows the address it is asked to load, reports the loading states and
// answers that script cannot run.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace CefSharp
{
    public enum CefState
    {
        Default,
        Enabled,
        Disabled
    }

    public enum CefErrorCode
    {
        None = 0,
        Aborted = -3,
        SslClientAuthCertNoPrivateKey = -135,
        BadSslClientAuthCert = -117
    }

    public class BrowserSettings
    {
        public CefState Databases { get; set; }
        public CefState FileAccessFromFileUrls { get; set; }
        public CefState JavascriptAccessClipboard { get; set; }
        public CefState JavascriptCloseWindows { get; set; }
        public CefState JavascriptDomPaste { get; set; }
        public CefState LocalStorage { get; set; }
        public CefState Plugins { get; set; }
        public CefState WebSecurity { get; set; }
        public CefState WebGl { get; set; }
    }

    public interface IContextMenuHandler
    {
    }

    public interface IDownloadHandler
    {
    }

    public interface IRequest
    {
        string Url { get; }

        NameValueCollection Headers { get; set; }
    }

    public interface IRequestHandler
    {
        /// <summary>
        /// True lets the request go on despite the certificate error.
        /// </summary>
        bool OnCertificateError(CefErrorCode errorCode, string requestUrl, X509Certificate2 certificate);

        /// <summary>
        /// Headers set on the request here go out with it.
        /// </summary>
        void OnBeforeResourceLoad(IRequest request);
    }

    public interface ILifeSpanHandler
    {
    }

    public class LoadingStateChangedEventArgs : EventArgs
    {
        public LoadingStateChangedEventArgs(bool isLoading)
        {
            IsLoading = isLoading;
        }

        public bool IsLoading { get; }
    }

    public class LoadErrorEventArgs : EventArgs
    {
        public LoadErrorEventArgs(CefErrorCode errorCode, string errorText, string failedUrl)
        {
            ErrorCode = errorCode;
            ErrorText = errorText;
            FailedUrl = failedUrl;
        }

        public CefErrorCode ErrorCode { get; }

        public string ErrorText { get; }

        public string FailedUrl { get; }
    }

    public class JavascriptResponse
    {
        public bool Success { get; set; }

        public string Message { get; set; }

        public object Result { get; set; }
    }

    public interface IJavascriptObjectRepository
    {
        void Register(string name, object objectToBind, bool isAsync, object options);
    }

    internal class JavascriptObjectRepository : IJavascriptObjectRepository
    {
        internal readonly Dictionary<string, object> Objects = new Dictionary<string, object>();

        public void Register(string name, object objectToBind, bool isAsync, object options)
        {
            if (Objects.ContainsKey(name))
                throw new ArgumentException($"Object already bound with name {name}.", nameof(name));
            Objects.Add(name, objectToBind);
        }
    }
}

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : ContentControl, IDisposable
    {
        public static readonly DependencyProperty CanGoBackProperty =
            DependencyProperty.Register(nameof(CanGoBack), typeof(bool), typeof(ChromiumWebBrowser), new PropertyMetadata(false));

        public static readonly DependencyProperty CanGoForwardProperty =
            DependencyProperty.Register(nameof(CanGoForward), typeof(bool), typeof(ChromiumWebBrowser), new PropertyMetadata(false));

        public static readonly DependencyProperty IsBrowserInitializedProperty =
            DependencyProperty.Register(nameof(IsBrowserInitialized), typeof(bool), typeof(ChromiumWebBrowser),
                new PropertyMetadata(false, (d, e) => ((ChromiumWebBrowser)d).IsBrowserInitializedChanged?.Invoke(d, e)));

        private readonly Dictionary<string, Tuple<Stream, string>> _resources = new Dictionary<string, Tuple<Stream, string>>();

        public ChromiumWebBrowser()
        {
            // The browser counts as initialised once it is part of a shown window.
            Loaded += (_, __) => IsBrowserInitialized = true;
        }

        public event DependencyPropertyChangedEventHandler IsBrowserInitializedChanged;

        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

        public event EventHandler<LoadErrorEventArgs> LoadError;

        public BrowserSettings BrowserSettings { get; set; }

        public IContextMenuHandler MenuHandler { get; set; }

        public IDownloadHandler DownloadHandler { get; set; }

        public IRequestHandler RequestHandler { get; set; }

        public ILifeSpanHandler LifeSpanHandler { get; set; }

        public IJavascriptObjectRepository JavascriptObjectRepository { get; } = new JavascriptObjectRepository();

        /// <summary>
        /// No history is kept here, so CanGoBack and CanGoForward stay false. In CefSharp they
        /// follow the browser's history.
        /// </summary>
        public bool CanGoBack => (bool)GetValue(CanGoBackProperty);

        public bool CanGoForward => (bool)GetValue(CanGoForwardProperty);

        public bool IsBrowserInitialized
        {
            get => (bool)GetValue(IsBrowserInitializedProperty);
            private set => SetValue(IsBrowserInitializedProperty, value);
        }

        /// <summary>
        /// No page runs script in this stand-in.
        /// </summary>
        public bool CanExecuteJavascriptInMainFrame => false;

        public string Address { get; private set; }

        /// <summary>
        /// Shows the address (and, for a registered resource, its type and size) in place of the
        /// page; an address that is neither absolute nor registered reports a load error.
        /// </summary>
        public void Load(string url)
        {
            // No page is fetched and RequestHandler is never called here, unlike CefSharp.
            Address = url;
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(true));

            if (_resources.TryGetValue(url, out var resource))
            {
                Content = new TextBlock { Text = $"{url}\n{resource.Item2}, {resource.Item1.Length} bytes", TextWrapping = TextWrapping.Wrap };
            }
            else if (Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                Content = new TextBlock { Text = url, TextWrapping = TextWrapping.Wrap };
            }
            else
            {
                LoadError?.Invoke(this, new LoadErrorEventArgs(CefErrorCode.None, "Invalid URL", url));
            }

            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(false));
        }

        public void RegisterResourceHandler(string url, Stream stream, string mimeType)
        {
            _resources[url] = Tuple.Create(stream, mimeType);
        }

        public Task<JavascriptResponse> EvaluateScriptAsync(TimeSpan? timeout, string script)
        {
            // The script never runs here. CefSharp evaluates it in the main frame and returns its
            // result.
            return Task.FromResult(new JavascriptResponse { Success = false, Message = "No JavaScript engine in this browser stand-in." });
        }

        public void Dispose()
        {
            _resources.Clear();
            Content = null;
        }
    }
}
