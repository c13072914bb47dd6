/*
 * Sends a POST to the admin cleanup reset endpoint for one quality check id and turns the reply
 * into a GroupMember, null or an ApiException. The URL comes from BaseUrl plus a path template
 * whose placeholder is filled with the escaped id, the request goes through the shared httpClient,
 * and the status code decides the result.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace ByubCarlgBFWraW2jhT
{
    // Generated with NSwag - Do not modify!
    public partial class ApiClient3
    {
        /// <param name="qualityCheckGuid">Id of the Qualityeck entitiy to change</param>
        /// <exception cref="Api.Errors.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<GroupMembers.GroupMember> Reset__QualityCheckAsync(System.Guid qualityCheckGuid, System.Threading.CancellationToken cancellationToken)
        {
	        System.Text.StringBuilder urlBuilder_ = new System.Text.StringBuilder();
	        // Trailing slashes are trimmed from BaseUrl so joining it with the path's leading
	        // slash leaves exactly one slash; a null BaseUrl leaves a relative path.
	        urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append("/admin/cleanup/Reset/{qualityCheckGuid}");
	        // The id is formatted with the invariant culture and escaped before it replaces the
	        // placeholder.
	        urlBuilder_.Replace("{qualityCheckGuid}", System.Uri.EscapeDataString(ConvertToString(qualityCheckGuid, System.Globalization.CultureInfo.InvariantCulture)));
	        var client_ = httpClient;
	        bool disposeClient = false;
	        try
	        {
		        System.Net.Http.HttpRequestMessage httpRequestMessage = new System.Net.Http.HttpRequestMessage();
		        try
		        {
			        httpRequestMessage.Method = new System.Net.Http.HttpMethod("POST");
			        httpRequestMessage.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
			        // RelativeOrAbsolute lets the relative path from a null BaseUrl still form a
			        // Uri.
			        httpRequestMessage.RequestUri = new System.Uri(urlBuilder_.ToString(), System.UriKind.RelativeOrAbsolute);
			        // ResponseHeadersRead returns once headers arrive, so the body is read below
			        // while the response is still open.
			        var response_ = await client_.SendAsync(httpRequestMessage, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
			        bool disposeResponse = true;
			        try
			        {
				        // Response and content headers are merged into one dictionary; a content
				        // header with the same key overwrites the response header.
				        var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
				        if (response_.Content != null && response_.Content.Headers != null)
				        {
					        foreach (var item_ in response_.Content.Headers)
						        headers_[item_.Key] = item_.Value;
				        }

				        var status_ = (int)response_.StatusCode;
				        if (status_ >= 200 && status_ < 300)
				        {
					        // A 204 returns null without reading a body; any other 2xx must yield
					        // a non-null GroupMember, or an ApiException carrying the raw body is
					        // thrown.
					        if (status_ == 204)
						        return null;
					        var objectResponse_ = await ReadResponse<GroupMembers.GroupMember>(response_, headers_).ConfigureAwait(false);
					        if (objectResponse_.GetResult() == null)
					        {
						        throw new Api.Errors.ApiException("A server side error occurred.", status_, objectResponse_.GetRawBody(), headers_, null, httpRequestMessage.RequestUri);
					        }
					        return objectResponse_.GetResult();
				        }
				        else
				        {
					        // Non-2xx statuses throw with the reason phrase, status code and body
					        // text, if any.
					        var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
					        throw new Api.Errors.ApiException(response_.ReasonPhrase, status_, responseData_, headers_, null, httpRequestMessage.RequestUri);
				        }
			        }
			        finally
			        {
				        // Runs on return and on throw, so the response is released either way.
				        if (disposeResponse)
					        response_.Dispose();
			        }
		        }
		        finally
		        {
			        httpRequestMessage.Dispose();
		        }
	        }
	        finally
	        {
		        if (disposeClient)
			        client_.Dispose();
	        }
        }
    }
}
