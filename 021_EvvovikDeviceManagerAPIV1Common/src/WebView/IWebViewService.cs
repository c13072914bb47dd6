namespace Evvovik.DeviceManager.API.V1.Common.WebView
{
    using System;
    using System.IO;
    using System.Threading.Tasks;

    /// <summary>
    /// Provides properties and functions to report on a web-pages in web view.
    /// </summary>
    public interface IWebViewService
    {
        /// <summary>
        /// Web page event will raised on new web page event.
        /// </summary>
        /// <remarks>
        /// Other components can use this event to handle different commands send from the Universal Document Reader
        /// Command is the last part of the URL like evvovik:print.
        /// </remarks>
        event Action<string> WebPageEvent;

        /// <summary>
        /// Enables the used to be able to show a PDF by the specified path. The actual PDF will be shown by
        /// a parent navigation region in the user control. So you have to place a PDF reader to your Start
        /// Page or to the default region.
        /// </summary>
        /// <param name="pdfStream">location of the pdf document.</param>
        /// <param name="pdfTitle">title or header of the pdf document.</param>
        /// <returns>host to be used to show the given pdf document.</returns>
        [Obsolete("Use the ShowPdfViewer method to show a PDF in the specified navigation region.")]
        BrowserHost GetPdfViewer(Stream pdfStream, string pdfTitle);

        /// <summary>
        /// Adds a trusted certificate thumbprint. Could be used in combination with 'localhost' only.
        /// </summary>
        /// <param name="thumbprint">thumbprint of the localhost certificate.</param>
        /// <returns>web view service object</returns>
        IWebViewService AddTrustedCertificateThumbprint(string thumbprint);

        /// <summary>
        /// Adds a function to provide additional URL specific request headers. Called possibly from a different thread!
        /// </summary>
        /// <param name="requestUrl">request URL to intercept.</param>
        /// <param name="requestHeaderProvider">function to provide additional URL specific request headers.</param>
        /// <returns>web view service object</returns>
        IWebViewService AddRequestHeaderProvider(string requestUrl, Func<Task<RequestHeader>> requestHeaderProvider);

        /// <summary>
        /// Shows the specified document within the web view control.
        /// </summary>
        /// <param name="url">url of the document to be shown</param>
        void ShowWebPage(string url);

        /// <summary>
        /// Like ShowWebPage(url, onGoBack), with showMargin choosing whether the view is shown with
        /// a margin around it.
        /// </summary>
        void ShowWebPage(string url, bool showMargin, Action onGoBack);

        /// <summary>
        /// Like ShowWebPage(url), with showMargin choosing whether the view is shown with a margin
        /// around it.
        /// </summary>
        void ShowWebPage(string url, bool showMargin);

        /// <summary>
        /// Shows the specified document within the web view control.
        /// </summary>
        /// <param name="url">url of the document to be shown</param>
        /// <param name="onGoBack">callback to be called when documents are reset</param>
        void ShowWebPage(string url, Action onGoBack);

        /// <summary>
        /// Outlet-specific overload: navigationOutletName picks the navigation outlet that shows
        /// the page, showMargin controls the margin and onGoBack runs when the documents are reset.
        /// </summary>
        void ShowWebPage(string navigationOutletName, string url, bool showMargin, Action onGoBack);

        /// <summary>
        /// Outlet-specific overload without a go-back callback.
        /// </summary>
        void ShowWebPage(string navigationOutletName, string url, bool showMargin);

        /// <summary>
        /// Outlet-specific overload with the default margin setting and a go-back callback.
        /// </summary>
        void ShowWebPage(string navigationOutletName, string url, Action onGoBack);

        /// <summary>
        /// Shows the specified document within the web view control.
        /// </summary>
        /// <param name="navigationOutletName">Navigation outlet on which the PDF should be shown.</param>
        /// <param name="url">url of the document to be shown</param>
        void ShowWebPage(string navigationOutletName, string url);

        /// <summary>
        /// Shows the PDF which is stored in the given stream. If the stream is null no PDF will be shown. No error will occur.
        /// </summary>
        /// <remarks>
        /// For MediaVision DynaPC the PDF file is created dynamically at runtime in the following memory location.
        /// /run/media/sda1/Program/Data/HELP/*pdfName*.pdf
        ///
        /// For Daytona no file is created, everything stays in memory.
        /// </remarks>
        /// <param name="navigationOutletName">Navigation outlet on which the PDF should be shown.</param>
        /// <param name="pdfStream">Stream of the PDF.</param>
        /// <param name="pdfTitle">Title of the PDF.</param>
        /// <exception cref="FormatException">Format of the PDF is not correct.</exception>
        void ShowPdfViewer(string navigationOutletName, Stream pdfStream, string pdfTitle);

        /// <summary>
        /// Resets all additional web view options to default.
        /// </summary>
        /// <remarks>
        /// Includes RequestHeaderProvider and TrustedCertificates
        /// </remarks>
        /// <returns>object which provides overwritable web options support</returns>
        IWebViewService Reset();
    }
}
