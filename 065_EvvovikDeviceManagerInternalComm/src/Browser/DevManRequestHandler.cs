using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using CefSharp;
using Evvovik.DeviceManager.API.V1.Common.WebView;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Browser
{
    /// <summary>
    /// Lets certificates with a trusted thumbprint through, reports other certificate errors, and
    /// adds the headers of the matching header providers to each request.
    /// </summary>
    public class DevManRequestHandler : IRequestHandler
    {
        private readonly BrowserHostControlOptions _browserHostControlOptions;

        public DevManRequestHandler(BrowserHostControlOptions browserHostControlOptions)
        {
            _browserHostControlOptions = browserHostControlOptions;
        }

        public event EventHandler<CefErrorCode> CertificateError;

        public bool OnCertificateError(CefErrorCode errorCode, string requestUrl, X509Certificate2 certificate)
        {
            if (certificate != null && _browserHostControlOptions.TrustedThumbprints.Any(thumbprint =>
                    string.Equals(thumbprint, certificate.Thumbprint, StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }

            CertificateError?.Invoke(this, errorCode);
            return false;
        }

        public void OnBeforeResourceLoad(IRequest request)
        {
            if (!_browserHostControlOptions.HasRequestHeaders)
            {
                return;
            }

            var headers = request.Headers;
            foreach (var provider in _browserHostControlOptions.RequestHeaderProviders.Where(p =>
                         request.Url.StartsWith(p.RequestUrl, StringComparison.OrdinalIgnoreCase)))
            {
                var header = provider.ProviderFunc().GetAwaiter().GetResult();
                if (header != null && header != RequestHeader.Empty)
                {
                    headers[header.Key] = header.Value;
                }
            }

            request.Headers = headers;
        }
    }
}
