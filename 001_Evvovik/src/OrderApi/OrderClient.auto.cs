/*
 * Sends an update for one order, identified by its ID, as a JSON-serialized body over HTTP and
 * returns the order the server sends back. The method builds the request URI from the base URL and
 * a path template, with the escaped ID substituted into it. It sends the request, then merges the
 * response headers and content headers into one dictionary. That dictionary goes to both the
 * deserializer and any error raised. A 2xx status yields the deserialized result; any other
 * status, or a 2xx with a null result, raises ApiException carrying the status, body and headers.
 */
namespace OrderApi {
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;


    public partial class OrderClient {
        private async Task<Evvovik.Api.AppServices.Latest.Types.Order.OrderInfo> 
        UpdateOrderAsync(System.Guid orderId, Evvovik.Api.AppServices.Latest.Types.Order.OrderUpdateInfo orderUpdateInfo, CancellationToken cancellationToken) {
            // The null check runs before any request is built, so nothing is sent when the update
            // body is missing.
            if (orderUpdateInfo == null)
                throw new System.ArgumentNullException(SplitterHolder.qx6Q3SpN8(24966, SplitterHolder.Current));
            
            var client_ = (System.Net.Http.HttpClient)this.httpClient;
            var disposeClient_ = false;
            try {
                using (var request_ = new System.Net.Http.HttpRequestMessage()) {
                    // The serializer settings are held lazily, so they are created on first use
                    // and reused afterwards.
                    var json_ = Newtonsoft.Json.JsonConvert.SerializeObject(orderUpdateInfo, this.lazySerializerSettings.Value);
                    var content_ = new System.Net.Http.StringContent(json_);
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse(SplitterHolder.qx6Q3SpN8(2704, SplitterHolder.Current));
                    request_.Content = content_;
                    request_.Method = new System.Net.Http.HttpMethod(SplitterHolder.qx6Q3SpN8(14974, SplitterHolder.Current));
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse(SplitterHolder.qx6Q3SpN8(2704, SplitterHolder.Current)));
                    var url_ = new System.Text.StringBuilder();
                    // Trailing slashes are trimmed from BaseUrl before the template is appended; a
                    // null BaseUrl leaves only the template, which the RelativeOrAbsolute URI kind
                    // accepts.
                    url_.Append(this.BaseUrl != null ? this.BaseUrl.TrimEnd('/') : "").Append(SplitterHolder.qx6Q3SpN8(24908, SplitterHolder.Current));
                    // The ID is formatted with the invariant culture and then escaped, so its text
                    // cannot alter the URL's structure.
                    url_.Replace(SplitterHolder.qx6Q3SpN8(24944, SplitterHolder.Current), System.Uri.EscapeDataString(ParameterFormatter.qx6Q3SpN8(this, (object)orderId, System.Globalization.CultureInfo.InvariantCulture, ParameterFormatter.EZn7sbQYr3)));
                    
                    request_.RequestUri = new System.Uri(url_.ToString(), System.UriKind.RelativeOrAbsolute);
                    // ResponseHeadersRead returns once headers arrive; the body is read later,
                    // only by the branch that needs it.
                    var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    try {
                        var headers_ = Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null) {
                            // Content headers overwrite response headers of the same name in the
                            // merged dictionary.
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
                        
                        var status_ = (int)response_.StatusCode;
                        // Only 200–299 counts as success; a 204, for example, still goes through
                        // deserialization and throws if the result is null.
                        if (status_ >= 200 && status_ < 300) {
                            var objectResponse_ = await this.ReadObjectResponseAsync<Evvovik.Api.AppServices.Latest.Types.Order.OrderInfo>(response_, headers_).ConfigureAwait(false);
                            if (objectResponse_.Result() == null) {
                                throw new Api.Errors.ApiException(SplitterHolder.qx6Q3SpN8(15316, SplitterHolder.Current), status_, objectResponse_.RawResponse(), headers_, null, StaticHolder101.qx6Q3SpN8(request_, StaticHolder101.Default));
                            }
                            return objectResponse_.Result();
                        } else {
                            // The error body is read as a raw string, or null when there is no
                            // content, and stored on the exception.
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Api.Errors.ApiException(StaticHolder94.qx6Q3SpN8(response_, StaticHolder94.Temporary), status_, responseData_, headers_, null, StaticHolder101.qx6Q3SpN8(request_, StaticHolder101.Default));
                        }
                    } finally {
                        // The response is disposed on both the return and the throw paths.
                        if (response_ != null)
                            response_.Dispose();
                    }
                }
            } finally {
                if (disposeClient_)
                    client_.Dispose();
            }
        }
    }
}
