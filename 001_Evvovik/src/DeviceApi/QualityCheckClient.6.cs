#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended." when an extension method extends a dto with the same name ('ToJson').
#pragma warning disable 114 // Disable "CS0114 '{derivedDto}.RaisePropertyChanged(String)' hides inherited member '{dtoBase}.RaisePropertyChanged(String)'. To make the current member override that implementation, add the override keyword. Otherwise add the new keyword." when an extension method extends a dto with the same name ('RaisePropertyChanged').
#pragma warning disable 472 // Disable "CS0472 The result of the expression is always 'false' since a value of type 'Int32' is never equal to 'null' of type 'Int32?'
#pragma warning disable 1573 // Disable "CS1573: Parameter '...' has no matching param tag in the XML comment for ...
#pragma warning disable 1591 // Disable "CS1591 Missing XML comment for publicly visible type or member ..."
#pragma warning disable 8073 // Disable "CS8073 The result of the expression is always 'false' since a value of type 'Int32' is never equal to 'null' of type 'Int32?'
#pragma warning disable 3016 // Disable "CS3016 Arrays as attribute arguments is not CLS-compliant"
#pragma warning disable 8603 // Disable "CS8603 Possible null reference return"

namespace DeviceApi
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.9.4.0 (NJsonSchema v10.3.1.0 (Newtonsoft.Json v11.0.0.0))")]
    public partial class QualityCheckClient : ClientCore.IDeviceServiceClient
    {
        /// <exception cref="Api.Errors.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task UpdateQualityCheckAsync(Configuration.Options2 qualityCheckUpdateRequest, System.Guid qualityCheckGuid, System.Threading.CancellationToken cancellationToken)
        {
            if (qualityCheckUpdateRequest == null)
                throw new System.ArgumentNullException(SplitterHolder.qx6Q3SpN8(16866, SplitterHolder.Current));

            var url_ = new System.Text.StringBuilder();
            url_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(SplitterHolder.qx6Q3SpN8(16920, SplitterHolder.Current));
            url_.Replace(SplitterHolder.qx6Q3SpN8(15156, SplitterHolder.Current), System.Uri.EscapeDataString(ConvertToString(qualityCheckGuid, System.Globalization.CultureInfo.InvariantCulture)));

            var client_ = (System.Net.Http.HttpClient)httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    var content_ = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(qualityCheckUpdateRequest, serializerSettings.Value));
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse(SplitterHolder.qx6Q3SpN8(2704, SplitterHolder.Current));
                    request_.Content = content_;
                    request_.Method = new System.Net.Http.HttpMethod(SplitterHolder.qx6Q3SpN8(14974, SplitterHolder.Current));

                    request_.RequestUri = new System.Uri(url_.ToString(), System.UriKind.RelativeOrAbsolute);

                    var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        var headers_ = System.Linq.Enumerable.ToDictionary<System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.IEnumerable<string>>, string, System.Collections.Generic.IEnumerable<string>>(response_.Headers, (System.Func<System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.IEnumerable<string>>, string>)(_ => _.Key), (System.Func<System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.IEnumerable<string>>, System.Collections.Generic.IEnumerable<string>>)(_ => _.Value));
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item in response_.Content.Headers)
                                headers_[item.Key] = item.Value;
                        }

                        var status_ = (int)response_.StatusCode;
                        if (status_ >= 200 && status_ < 300)
                        {
                            return;
                        }
                        else
                        {
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Api.Errors.ApiException(StaticHolder94.qx6Q3SpN8(response_, StaticHolder94.Temporary), status_, responseData_, headers_, null, StaticHolder101.qx6Q3SpN8(request_, StaticHolder101.Default));
                        }
                    }
                    finally
                    {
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
#pragma warning restore  108
#pragma warning restore  114
#pragma warning restore  472
#pragma warning restore 1573
#pragma warning restore 1591
#pragma warning restore 8073
#pragma warning restore 3016
#pragma warning restore 8603
