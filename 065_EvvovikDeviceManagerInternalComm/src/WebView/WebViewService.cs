/*
 * Lets callers show web pages and PDFs in the browser host control, either by navigating to it or
 * by building a standalone instance. Configuration calls write into a shared
 * BrowserHostControlOptions object and return this service, so they can be chained; entries
 * accumulate until Reset. The ShowWebPage overloads fill in defaults and funnel into two
 * four-argument methods, one for the default region and one for a named navigation outlet. Those
 * two pack the URL, margin flag and back action into navigation parameters before requesting
 * navigation.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Common.WebView;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Evvovik.DeviceManager.Internal.CommonServicesModule.Browser;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.WebView
{
    /// <inheritdoc />
    public class WebViewService : IWebViewService
    {
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Holds all the state this service configures; the service keeps no lists or handlers of
        /// its own.
        /// </summary>
        private readonly BrowserHostControlOptions _browserHostControlOptions;
        private readonly Func<BrowserHostControl> _browserControlFactory;
        private readonly IGlobalNavigationJournal _globalNavigationJournal;

        public WebViewService(
            INavigationService navigationService,
            BrowserHostControlOptions browserHostControlOptions,
            Func<BrowserHostControl> browserControlFactory,
            IGlobalNavigationJournal globalNavigationJournal)
        {
            _globalNavigationJournal = globalNavigationJournal;
            _navigationService = navigationService;
            _browserHostControlOptions = browserHostControlOptions;
            _browserControlFactory = browserControlFactory;
        }

        /// <inheritdoc />
        public event Action<string> WebPageEvent
        {
            // Adding or removing a handler is forwarded straight to the options object, so this
            // service stores no handler list.
            add => _browserHostControlOptions.WebPageEvent += value;
            remove => _browserHostControlOptions.WebPageEvent -= value;
        }

        /// <inheritdoc />
        public IWebViewService AddTrustedCertificateThumbprint(string thumbprint)
        {
            // Null or empty thumbprints are ignored without error and the chain still continues.
            // Duplicates are not filtered here.
            if (string.IsNullOrEmpty(thumbprint))
            {
                return this;
            }

            _browserHostControlOptions.TrustedThumbprints.Add(thumbprint);
            return this;
        }

        /// <inheritdoc />
        public IWebViewService AddRequestHeaderProvider(string requestUrl, Func<Task<RequestHeader>> requestHeaderProvider)
        {
            // Neither argument is checked, and each call adds a new entry, even for a URL already
            // registered.
            var providerEntry = new RequestHeaderProvider
            {
                RequestUrl = requestUrl,
                ProviderFunc = requestHeaderProvider
            };

            _browserHostControlOptions.RequestHeaderProviders.Add(providerEntry);
            return this;
        }

        /// <inheritdoc />
        public IWebViewService Reset()
        {
            // Clearing is delegated entirely to the options object, which returns the service
            // ready for fresh chained configuration.
            _browserHostControlOptions.Clear();
            return this;
        }

        /// <inheritdoc />
        public void ShowWebPage(string url)
        {
            // The shortest forms default to a page margin and a back action that steps back in the
            // global navigation journal. The lambda reads the journal only when it is invoked.
            ShowWebPage(url, true, () => _globalNavigationJournal.GoBack());
        }

        /// <inheritdoc />
        public void ShowWebPage(string navigationOutletName, string url)
        {
            ShowWebPage(navigationOutletName, url, true, () => _globalNavigationJournal.GoBack());
        }

        /// <inheritdoc />
        public void ShowWebPage(string url, bool showMargin)
        {
            // Unlike the shortest overloads, the forms taking showMargin pass null as the back
            // action.
            ShowWebPage(url, showMargin, null);
        }

        /// <inheritdoc />
        public void ShowWebPage(string navigationOutletName, string url, bool showMargin)
        {
            ShowWebPage(navigationOutletName, url, showMargin, null);
        }

        /// <inheritdoc />
        public void ShowWebPage(string url, Action onGoBack)
        {
            ShowWebPage(url, true, onGoBack);
        }

        /// <inheritdoc />
        public void ShowWebPage(string navigationOutletName, string url, Action onGoBack)
        {
            ShowWebPage(navigationOutletName, url, true, onGoBack);
        }

        /// <inheritdoc />
        public void ShowWebPage(string url, bool showMargin, Action onGoBack)
        {
            // The same three keys are built in the outlet overload below, so keep both in step
            // when changing them.
            var parameters = new NavigationParameters
            {
                { "BrowserHostKeys_URL", url },
                { "BrowserHostKeys_SHOW_MARGIN", showMargin },
                { "BrowserHostKeys_OnGoBack", onGoBack }
            };

            _navigationService.RequestNavigate<BrowserHostControl>(parameters);
        }

        /// <inheritdoc />
        public void ShowWebPage(string navigationOutletName, string url, bool showMargin, Action onGoBack)
        {
            var parameters = new NavigationParameters
            {
                { "BrowserHostKeys_URL", url },
                { "BrowserHostKeys_SHOW_MARGIN", showMargin },
                { "BrowserHostKeys_OnGoBack", onGoBack }
            };

            _navigationService.RequestNavigate<BrowserHostControl>(navigationOutletName, parameters, false);
        }

        /// <inheritdoc />
        public BrowserHost GetPdfViewer(Stream pdfStream, string pdfTitle)
        {
            // Creates a new control from the factory instead of navigating, so the caller must
            // place it. Because no navigation happens, the parameters are delivered by calling
            // OnNavigatedTo directly on whatever the helper finds implementing INavigationAware.
            // If it finds none, the control is returned unconfigured.
            var pdfViewer = _browserControlFactory();
            var viewModel = MvvmHelpers.GetImplementerFromViewOrViewModel<INavigationAware>(pdfViewer);
            if (viewModel != null)
            {
                var pdfParameters = new NavigationParameters
                {
                    { "BrowserHostKeys_PDF_STREAM", pdfStream },
                    { "BrowserHostKeys_PDF_TITLE", pdfTitle },
                    { "BrowserHostKeys_SHOW_MARGIN", false }
                };
                viewModel.OnNavigatedTo(pdfParameters);
            }

            return pdfViewer;
        }

        /// <inheritdoc />
        public void ShowPdfViewer(string navigationOutletName, Stream pdfStream, string pdfTitle)
        {
            var parameters = new NavigationParameters
            {
                { "BrowserHostKeys_PDF_STREAM", pdfStream },
                { "BrowserHostKeys_PDF_TITLE", pdfTitle },
                { "BrowserHostKeys_SHOW_MARGIN", false }
            };
            // Unlike the web page outlet overload, this uses the two-argument RequestNavigate form
            // without the trailing false.
            _navigationService.RequestNavigate<BrowserHostControl>(navigationOutletName, parameters);
        }
    }
}
