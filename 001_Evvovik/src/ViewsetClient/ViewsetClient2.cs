/*
 * Sends a POST to the default view services endpoint for one viewset GUID, with an optional
 * resource culture query parameter, and returns the JSON body of a 2xx response as a
 * ViewsetInstanceInfo. A non-success status, or a 2xx body that reads as null, is thrown as an
 * ApiException carrying the status, body text, merged headers and request URI. The response is
 * disposed on every path, and the shared httpClient is left open because disposeClient_ stays
 * false.
 */
namespace ViewsetClient {
    using System = global::System;

    public partial class ViewsetClient2 {
        public async global::System.Threading.Tasks.Task<global::Evvovik.Api.AppServices.Latest.Types.Media.ViewsetInstanceInfo> GetInstanceInfoAsync(System.Guid viewsetId, string resourceCulture, System.Threading.CancellationToken cancellationToken) {
            var client_ = httpClient;
            var disposeClient_ = false;
            try {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage()) {
                    request_.Method = new global::System.Net.Http.HttpMethod("POST");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    {
                        var url_ = new System.Text.StringBuilder();
                        // The trailing '?' is always appended so that the later Length-- can strip
                        // either it or the last '&'.
                        url_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/api/DefaultViewServices/{viewsetId}?");
                        // The GUID is formatted with the invariant culture and escaped before it
                        // goes into the path segment.
                        url_.Replace("{viewsetId}", global::System.Uri.EscapeDataString(ConvertToString(viewsetId, System.Globalization.CultureInfo.InvariantCulture)));
                        if (resourceCulture != null) {
                            url_.Append(global::System.Uri.EscapeDataString("resourceCulture") + "=");
                            url_.Append(global::System.Uri.EscapeDataString(ConvertToString(resourceCulture, System.Globalization.CultureInfo.InvariantCulture)));
                            url_.Append("&");
                        }

                        // With resourceCulture "de-DE" the URL ends "?resourceCulture=de-DE&" and
                        // loses the '&'; with null it ends "?" and loses that.
                        url_.Length--;
                        // RelativeOrAbsolute lets a null BaseUrl produce a relative URI.
                        request_.RequestUri = new global::System.Uri(url_.ToString(), global::System.UriKind.RelativeOrAbsolute);
                    }

                    // ResponseHeadersRead returns once the headers arrive, so the body is read
                    // later and the response must stay undisposed until then.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try {
                        // Content headers are merged in afterwards, so they replace response
                        // headers that share a key.
                        var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null) {
                            foreach (var item_ in response_.Content.Headers) {
                                headers_[item_.Key] = item_.Value;
                            }
                        }

                        var status_ = ((int)(response_.StatusCode));
                        if (status_ >= 200 && status_ < 300) {
                            var objectResponse_ = await ReadResponseAsync<global::Evvovik.Api.AppServices.Latest.Types.Media.ViewsetInstanceInfo>(response_, headers_).ConfigureAwait(false);
                            // A 2xx body that reads as null is treated as an error rather than
                            // returned.
                            if (objectResponse_.GetObject() == null) {
                                throw new global::Api.Errors.ApiException("Response was null which was not expected.", status_, objectResponse_.GetText(), headers_, null, request_.RequestUri);
                            }

                            return objectResponse_.GetObject();
                        } else {
                            // When there is no content, the exception gets a null body.
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new global::Api.Errors.ApiException(response_.ReasonPhrase, status_, responseData_, headers_, null, request_.RequestUri);
                        }
                    } finally {
                        if (disposeResponse_) {
                            response_.Dispose();
                        }
                    }
                }
            } finally {
                if (disposeClient_) {
                    client_.Dispose();
                }
            }
        }
    }
}
