using System;
using System.Threading.Tasks;
using Evvovik.DeviceManager.API.V1.Common.WebView;

namespace Evvovik.DeviceManager.Internal.CommonServicesModule.Browser
{
    /// <summary>
    /// Supplies a header for the requests whose address starts with RequestUrl.
    /// </summary>
    public class RequestHeaderProvider
    {
        public string RequestUrl { get; set; }

        public Func<Task<RequestHeader>> ProviderFunc { get; set; }
    }
}
