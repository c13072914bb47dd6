#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."
#pragma warning disable 114 // Disable "CS0114. =&gt; hides inherited member =&gt; Use the new keyword if hiding was intended."
#pragma warning disable 108 // Disable "CS0108 hides inherited member. Use the new keyword if hiding was intended." for Flags property

using System = global::System;

namespace  GeneratedApiClient2 {
using Newtonsoft = global::Newtonsoft;
[System.CodeDom.Compiler.GeneratedCode("NSwag", "13.9.4.0 (NJsonSchema v10.3.1.0 (Newtonsoft.Json v11.0.0.0))")]
public partial class MediaApiClient 
{
    public async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Evvovik.Api.AppServices.Latest.Types.Media.MediaInfo>> GetMediaInfosAsync(System.Guid patient, System.Threading.CancellationToken cancellationToken)
    {
        var urlBuilder_ = new System.Text.StringBuilder();
        urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') + "/" : "").Append("api/V1.7/Medias/Entity/Patient/{patient}");
        urlBuilder_.Replace("{patient}", System.Uri.EscapeDataString(ConvertToString(patient, System.Globalization.CultureInfo.InvariantCulture)));

        var client_ = httpClient;
        var disposeClient_ = false;
        try
        {
            using (var client_request_ = new System.Net.Http.HttpRequestMessage())
            {
                var url_ = urlBuilder_.ToString();
                client_request_.Method = new System.Net.Http.HttpMethod("GET");
                client_request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                client_request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);
                var response_ = await client_.SendAsync(client_request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                var disposeResponse_ = true;
                try
                {
                    var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                    if (response_.Content != null && response_.Content.Headers != null)
                    {
                        foreach (var item_ in response_.Content.Headers)
                            headers_[item_.Key] = item_.Value;
                    }

                    var status_ = (int)response_.StatusCode;
                    if (status_ >= 200 && status_ < 300) 
                    {
                        var objectResponse_ = await ReadResponseAsync<System.Collections.Generic.ICollection<Evvovik.Api.AppServices.Latest.Types.Media.MediaInfo>>(response_, headers_).ConfigureAwait(false);
                        if (objectResponse_.GetResult() == null)
                        {
                            throw new Api.Errors.ApiException("Response was null which was not expected.", status_, objectResponse_.GetRawBody(), headers_, null, client_request_.RequestUri);
                        }
                        return objectResponse_.GetResult();
                    }
                    else
                    
                    {
                        var responseText_ = ( response_.Content == null ) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Api.Errors.ApiException(response_.ToString(), status_, responseText_, headers_, null, client_request_.RequestUri);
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
#pragma warning restore  108
