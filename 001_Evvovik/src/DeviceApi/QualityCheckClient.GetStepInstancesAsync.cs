/*
 * Builds a request URL from BaseUrl, a fixed path and up to two optional flag parameters, sends it
 * through the shared httpClient, and turns the response into a typed collection of DeviceRecord. A
 * 2xx status with a non-null body returns the parsed data. A null body or any other status raises
 * ApiException carrying the status, body text, merged headers and request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Api.Errors;
using Api.Models;

namespace DeviceApi
{
    public partial class QualityCheckClient : ClientCore.IDeviceServiceClient
    {
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public async Task<ICollection<DeviceRecord>> GetStepInstancesAsync(bool? includeInactive, bool? includeDeleted, CancellationToken cancellationToken)
        {
            var client_ = httpClient;
            var disposeClient_ = false;
            try
            {
                var urlBuilder_ = new StringBuilder();
                // Trimming trailing slashes from BaseUrl keeps the appended path from doubling the
                // separator. A null BaseUrl yields a relative URL, which the Uri constructor below
                // accepts through RelativeOrAbsolute.
                urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(SplitterHolder.qx6Q3SpN8(18194, SplitterHolder.Current));
                // A null flag leaves its parameter out entirely. Each included parameter is
                // escaped and followed by the same trailing text, and includeDeleted always comes
                // before includeInactive when both are set.
                if (includeDeleted != null)
                {
                    urlBuilder_.Append(Uri.EscapeDataString(SplitterHolder.qx6Q3SpN8(15228, SplitterHolder.Current)) + SplitterHolder.qx6Q3SpN8(15260, SplitterHolder.Current)).Append(Uri.EscapeDataString(ConvertToString(includeDeleted, CultureInfo.InvariantCulture))).Append(SplitterHolder.qx6Q3SpN8(15266, SplitterHolder.Current));
                }
                if (includeInactive != null)
                {
                    urlBuilder_.Append(Uri.EscapeDataString(SplitterHolder.qx6Q3SpN8(15272, SplitterHolder.Current)) + SplitterHolder.qx6Q3SpN8(15260, SplitterHolder.Current)).Append(Uri.EscapeDataString(ConvertToString(includeInactive, CultureInfo.InvariantCulture))).Append(SplitterHolder.qx6Q3SpN8(15266, SplitterHolder.Current));
                }

                // Drops the last character of the built URL so that the text appended after the
                // final parameter does not end it.
                urlBuilder_.Length = urlBuilder_.Length - 1;

                using (var request_ = new HttpRequestMessage())
                {
                    request_.Method = new HttpMethod(SplitterHolder.qx6Q3SpN8(15306, SplitterHolder.Current));
                    request_.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse(SplitterHolder.qx6Q3SpN8(2704, SplitterHolder.Current)));

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new Uri(url_, UriKind.RelativeOrAbsolute);
                    // ResponseHeadersRead returns once the headers arrive, so the body is read
                    // later by the reader or string read below, and the response must stay open
                    // until then.
                    var response_ = await client_.SendAsync(request_, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Response headers are copied first and content headers are then written
                        // over them, so a key present in both keeps the content header value.
                        var headers_ = Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        var status_ = (int)response_.StatusCode;
                        if (status_ >= 200 && status_ < 300)
                        {
                            var objectResponse_ = await ReadResponseAsync<ICollection<DeviceRecord>>(response_, headers_).ConfigureAwait(false);
                            // A success status whose body deserializes to null is treated as an
                            // error rather than returned.
                            if (objectResponse_.GetData() == null)
                            {
                                throw new ApiException(SplitterHolder.qx6Q3SpN8(15316, SplitterHolder.Current), status_, objectResponse_.GetContent(), headers_, null, StaticHolder101.qx6Q3SpN8(request_, StaticHolder101.Default));
                            }

                            return objectResponse_.GetData();
                        }
                        else
                        {
                            // Error bodies are kept as raw text with no parsing, and a missing
                            // Content becomes null in the exception.
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException(StaticHolder94.qx6Q3SpN8(response_, StaticHolder94.Temporary), status_, responseData_, headers_, null, StaticHolder101.qx6Q3SpN8(request_, StaticHolder101.Default));
                        }
                    }
                    finally
                    {
                        // disposeResponse_ is never cleared, so the response is always disposed,
                        // including after either exception above.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                if (disposeClient_)
                    client_.Dispose();
            }
        }
    }
}
