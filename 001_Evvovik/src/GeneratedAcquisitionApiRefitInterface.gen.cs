/*
 * Fetches one device's registration record over HTTP and returns it parsed, or throws an
 * ApiException. It builds a GET URL from the base address and the escaped device id, then sends it
 * with the shared client. Status codes 200–299 go through ReadResponseAsync, which must yield a
 * non-null value. Any other code reads the body as text into the exception. Nested try/finally
 * blocks release the response, the request and, if flagged, the client in reverse order of
 * creation, even when an exception escapes.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

#pragma warning disable // Disable all warnings

public partial class DeviceApiClient 
{
    /// <summary>
    /// Gets device registration information for a given device id
    /// </summary>
    /// <param name="deviceUid">Device identifier</param>
    /// <returns>Success</returns>
    /// <exception cref="global::Api.Errors.ApiException">A server side error occurred.</exception>
    public async global::System.Threading.Tasks.Task<global::Evvovik.Api.AppServices.V3.Types.Device.DeviceRegistrationInfo> GetRegistrationInfoAsync(string deviceUid, global::System.Threading.CancellationToken cancellationToken)
    {
        var client_ = httpClient;
        // The flag starts false and is never set here, so the shared client is not disposed by
        // this method.
        var disposeClient_ = false;
        try
        {
            global::System.Net.Http.HttpRequestMessage request_ = null;
            
            try
            {
                request_ = new global::System.Net.Http.HttpRequestMessage();

                // This check runs after the request is created, and the outer finally still
                // disposes that request when the exception is thrown.
                if (deviceUid == null)
                    throw new global::System.ArgumentNullException("deviceUid");
                
                var urlBuilder_ = new global::System.Text.StringBuilder();
                // TrimEnd avoids a double slash, so a base of "x/" gives "x/v3/acquisition/..."; a
                // null BaseUrl leaves only the path.
                urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/v3/acquisition/provisioning/pairings/{deviceUid}");
                // Escaping keeps the id inside one path segment; for example "a/b" becomes
                // "a%2Fb".
                urlBuilder_.Replace("{deviceUid}", global::System.Uri.EscapeDataString(ConvertToString(deviceUid, global::System.Globalization.CultureInfo.InvariantCulture)));

                var url_ = urlBuilder_.ToString();
                // RelativeOrAbsolute accepts the bare path produced when BaseUrl is null.
                request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                
                request_.Method = new global::System.Net.Http.HttpMethod("GET");
                request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                // ResponseHeadersRead returns once headers arrive, so the body is still read from
                // the connection until the response is disposed.
                var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                var disposeResponse_ = true;
                try
                {
                    // Content headers are merged over the response headers into one dictionary,
                    // and a key present in both keeps the content value.
                    var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                    if (response_.Content != null && response_.Content.Headers != null)
                    {
                        foreach (var item_ in response_.Content.Headers)
                            headers_[item_.Key] = item_.Value;
                    }

                    var status_ = (int)response_.StatusCode;
                    // Any 2xx code, such as 204, takes the success path and goes to the reader.
                    if (status_ >= 200 && status_ < 300) 
                    {
                        var objectResponse_ = await ReadResponseAsync<global::Evvovik.Api.AppServices.V3.Types.Device.DeviceRegistrationInfo>(response_, headers_).ConfigureAwait(false);
                        // A null result is turned into an exception, so callers never receive null
                        // from this method.
                        if (objectResponse_.GetValue() == null)
                        {
                            throw new global::Api.Errors.ApiException("Response was null which was not expected.", status_, objectResponse_.GetName(), headers_, null, request_.RequestUri);
                        }
                        return objectResponse_.GetValue();
                    }
                    else
                    {
                        // Failure bodies are kept as raw text, not parsed, and passed into the
                        // exception with the reason phrase and status.
                        var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new global::Api.Errors.ApiException(response_.ReasonPhrase, status_, responseData_, headers_, null, request_.RequestUri);
                    }
                }
                finally
                {
                    // disposeResponse_ is never cleared here, so the response is disposed on every
                    // path, including after a successful read.
                    if (disposeResponse_)
                        response_.Dispose();
                }
            }
            finally
            {
                if (request_ != null)
                    request_.Dispose();
            }
        }
        finally
        {
            if (disposeClient_)
                client_.Dispose();
        }
    }
}

#pragma warning restore  // Enable all warnings
