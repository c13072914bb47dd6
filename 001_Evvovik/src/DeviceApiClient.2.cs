/*
 * Sends an HTTP request that unregisters one device and returns the server's
 * DeviceRegistrationInfo. The URL is BaseUrl plus a path from SplitterHolder.qx6Q3SpN8, with one
 * token in it replaced by the escaped device id. The request's method and Accept header also come
 * from qx6Q3SpN8, and it goes out through the shared httpClient. A 2xx reply is deserialized by
 * ReadResponseAsync; any other status raises an ApiException carrying the status, body, headers
 * and URI.
 */
using System = global::System;

public partial class DeviceApiClient
{
    /// <summary>Unregisters the specified Device.</summary>
    /// <param name="deviceUid">The unique id of the device which should be unregistered.
    ///
    /// If you unregister the current device, the server will no longer allow calls with the device authentification token  for this device.
    /// </param>
    /// <returns>Success</returns>
    /// <exception cref="global::Api.Errors.ApiException">A server side error occurred.</exception>
    public async global::System.Threading.Tasks.Task<global::Evvovik.Api.AppServices.V4.Types.Device.DeviceRegistrationInfo> UnregisterDeviceAsync(string deviceUid, global::System.Threading.CancellationToken cancellationToken)
    {
        // A null id is rejected before any URL is built or any request is sent.
        if (deviceUid == null)
            throw new System.ArgumentNullException("deviceUid");

        var urlBuilder_ = new global::System.Text.StringBuilder();
        // The trailing slash of BaseUrl is trimmed before the path is appended; a null BaseUrl
        // leaves only the path, which the RelativeOrAbsolute Uri below still accepts.
        urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(SplitterHolder.qx6Q3SpN8(21530, SplitterHolder.Current));
        // EscapeDataString percent-encodes the id, so characters such as '/' or '?' in it cannot
        // change the path; the invariant culture keeps the text the same on every machine.
        urlBuilder_.Replace(SplitterHolder.qx6Q3SpN8(17214, SplitterHolder.Current), System.Uri.EscapeDataString(ConvertToString(deviceUid, System.Globalization.CultureInfo.InvariantCulture)));

        var client_ = httpClient;
        var disposeClient_ = false;
        try
        {
            using (var request_ = new global::System.Net.Http.HttpRequestMessage())
            {
                request_.Method = new System.Net.Http.HttpMethod(SplitterHolder.qx6Q3SpN8(15306, SplitterHolder.Current));
                request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse(SplitterHolder.qx6Q3SpN8(2704, SplitterHolder.Current)));

                var url_ = urlBuilder_.ToString();
                request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                // ResponseHeadersRead returns once the headers arrive, so the body is read later
                // while the response is still undisposed.
                var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                var disposeResponse_ = true;
                try
                {
                    // Response and content headers are merged into one dictionary, and a content
                    // header with the same key overwrites the response header.
                    var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, v => v.Key, v => v.Value);
                    if (response_.Content != null && response_.Content.Headers != null)
                    {
                        foreach (var item_ in response_.Content.Headers)
                            headers_[item_.Key] = item_.Value;
                    }

                    var status_ = (int)(response_.StatusCode);
                    if (status_ >= 200 && status_ < 300)
                    {
                        var objectResponse_ = await ReadResponseAsync<global::Evvovik.Api.AppServices.V4.Types.Device.DeviceRegistrationInfo>(response_, headers_).ConfigureAwait(false);
                        // A 2xx reply whose deserialized value is null is reported as an error
                        // rather than returned.
                        if (objectResponse_.GetValue() == null)
                        {
                            throw new global::Api.Errors.ApiException(SplitterHolder.qx6Q3SpN8(15316, SplitterHolder.Current), status_, objectResponse_.GetName(), headers_, null, request_.RequestUri);
                        }
                        return objectResponse_.GetValue();
                    }
                    else
                    {
                        // The body is read as text only to report the failure; a response without
                        // content gives null.
                        var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new global::Api.Errors.ApiException(response_.ToString(), status_, responseData_, headers_, null, request_.RequestUri);
                    }
                }
                finally
                {
                    // The response is disposed on every path, including after a thrown
                    // ApiException.
                    if (disposeResponse_)
                        response_.Dispose();
                }
            }
        }
        finally
        {
            if (disposeClient_)
            {
                client_.Dispose();
            }
        }
    }
}
