/*
 * Fetches the registered devices with a GET to BaseUrl plus "/v3/devices" and returns the
 * deserialized collection. A 2xx response is read through ReadResponseAsync, and a null value from
 * it raises ApiException. Any other status raises ApiException carrying the response body as text.
 * The shared httpClient field is reused, and the response is released before the method returns or
 * throws.
 */
namespace DOUbigrRvwBFMdodNeR
{
    using System = global::System;

    public partial class DeviceApiClient 
    {
        public async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Evvovik.Api.AppServices.V3.Types.Device.RegisteredDeviceInfo>> RegisteredDeviceAsync(System.Threading.CancellationToken cancellationToken)
        {
            var httpClient = this.httpClient;
            var disposeHttpClient = false;
            try
            {
                var urlBuilder_ = new System.Text.StringBuilder();
                if (BaseUrl != null)
                    urlBuilder_.Append(BaseUrl.TrimEnd('/'));
                urlBuilder_.Append("/v3/devices");

                var client_ = httpClient;
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    var url_ = urlBuilder_.ToString();
                    request_.Method = new System.Net.Http.HttpMethod("GET");
                    request_.Headers.Add("Accept", "application/json");

                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

                    // ResponseHeadersRead lets the call return once headers arrive, so the body is
                    // read afterwards while the response is still open.
                    var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Response and content headers go into one dictionary, and a content
                        // header replaces a response header with the same key.
                        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        var status_ = (int)response_.StatusCode;
                        // Any 2xx status, 204 included, takes the read path, so an empty body
                        // there ends in the null check.
                        if (status_ >= 200 && status_ < 300)
                        {
                            var objectResponse_ = await ReadResponseAsync<System.Collections.Generic.ICollection<Evvovik.Api.AppServices.V3.Types.Device.RegisteredDeviceInfo>>(response_, headers_).ConfigureAwait(false);
                            if (objectResponse_.GetValue() == null)
                            {
                                throw new Api.Errors.ApiException("Response was null which was not expected.", status_, objectResponse_.GetName(), headers_, null, request_.RequestUri);
                            }
                            return objectResponse_.GetValue();
                        }
                        else
                        {
                            // The raw body text is kept so the exception shows what the server
                            // sent back.
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Api.Errors.ApiException(response_.ToString(), status_, responseData_, headers_, null, request_.RequestUri);
                        }
                    }
                    finally
                    {
                        // The flag stays true here, so the response is disposed on both the return
                        // and the throw paths.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // The flag is never set to true here, so the shared client survives for later
                // calls.
                if (disposeHttpClient) httpClient.Dispose();
            }
        }
    }
}
