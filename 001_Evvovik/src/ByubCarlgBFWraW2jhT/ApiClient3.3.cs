/*
 * Sends one HTTP request that deletes the quality check named by a Guid, then checks the status
 * code. The URL is a base address plus a path template, with the Guid formatted into the template.
 * Any 2xx status ends the call quietly. Any other status reads the body and throws an ApiException
 * carrying the status, body and collected headers. The shared httpClient field is used for the
 * call and is not disposed here.
 */
namespace ByubCarlgBFWraW2jhT
{
    public partial class ApiClient3 : global::ClientCore.IDeviceServiceClient
    {
        /// <exception cref="global::Api.Errors.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task DeleteQualityCheckAsync(System.Guid qualityCheck, System.Threading.CancellationToken cancellationToken)
        {
            var url = new global::System.Text.StringBuilder();
            // A null base address becomes an empty string. Trailing slashes are trimmed before the
            // path is appended, so the join never has a doubled slash.
            url.Append(global::PropertyAccessor.qx6Q3SpN8(this, global::PropertyAccessor.BJW7M45uaK) != null ? global::PropertyAccessor.qx6Q3SpN8(this, global::PropertyAccessor.BJW7M45uaK).TrimEnd('/') : "").Append(global::SplitterHolder.qx6Q3SpN8(16680, global::SplitterHolder.Current));
            // The placeholder in the appended path is replaced by the qualityCheck value,
            // formatted through the chained helper calls.
            url.Replace(global::SplitterHolder.qx6Q3SpN8(16740, global::SplitterHolder.Current), global::PhaseKeys.qx6Q3SpN8(global::ParameterFormatter.qx6Q3SpN8(this, (object)qualityCheck, global::SingletonHolder64.qx6Q3SpN8(global::SingletonHolder64.Instance01), global::ParameterFormatter.yGO7eVoxqq), global::PhaseKeys.Middle));

            var client = httpClient;
            // This flag starts false and nothing here sets it, so the finally block below leaves
            // the shared client open.
            bool __disposeClient = false;
            try
            {
                using (var request = new global::System.Net.Http.HttpRequestMessage())
                {
                    request.Method = new global::System.Net.Http.HttpMethod(global::SplitterHolder.qx6Q3SpN8(16772, global::SplitterHolder.Current));
                    var __url = url.ToString();
                    request.RequestUri = new global::System.Uri(__url, global::System.UriKind.RelativeOrAbsolute);

                    // ResponseHeadersRead lets the call return once headers arrive, so the body is
                    // only read on the error path.
                    var __response = await client.SendAsync(request, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    bool __disposeResponse = true;
                    try
                    {
                        // Response headers go in first. Content headers then overwrite any entry
                        // with the same key.
                        var __headers = global::System.Linq.Enumerable.ToDictionary(__response.Headers, item_ => item_.Key, item_ => item_.Value);
                        if (__response.Content != null && __response.Content.Headers != null)
                        {
                            foreach (var headers_ in __response.Content.Headers)
                            {
                                __headers[headers_.Key] = headers_.Value;
                            }
                        }

                        var __status = (int)__response.StatusCode;
                        // For example, 200 or 204 returns at once without reading the body.
                        if (__status >= 200 && __status < 300)
                        {
                            return;
                        }
                        else
                        {
                            // The body is null when the response has no content.
                            var responseData_ = __response.Content == null ? null : await __response.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new global::Api.Errors.ApiException(global::StaticHolder94.qx6Q3SpN8(__response, global::StaticHolder94.Temporary), __status, responseData_, __headers, (global::System.Exception)null, global::StaticHolder101.qx6Q3SpN8(request, global::StaticHolder101.Default));
                        }
                    }
                    finally
                    {
                        // The response is disposed whether the method returns or throws.
                        if (__disposeResponse)
                        {
                            __response.Dispose();
                        }
                    }
                }
            }
            finally
            {
                if (__disposeClient)
                {
                    client.Dispose();
                }
            }
        }
    }
}
