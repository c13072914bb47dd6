/*
 * Fetches display info for one media item with a GET request to the media-info endpoint, passing
 * the id as an escaped query parameter. Response and content headers are merged into one
 * dictionary, which goes to the result reader and to any ApiException. A non-2xx status, or a 2xx
 * whose parsed result is null, raises ApiException. The response is disposed on every path.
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
using Evvovik.Api.AppServices.Latest.Types.Media;

namespace GeneratedApiClient2
{

    public partial class MediaApiClient
    {

        public async System.Threading.Tasks.Task<Evvovik.Api.AppServices.Latest.Types.Media.DisplayInfo> GetMediaInfoAsync(System.Guid mediaId, System.Threading.CancellationToken cancellationToken)
        {
            var client = this;
            StringBuilder urlBuilder = new StringBuilder();
            // Trimming the trailing slash avoids a double slash before the path. A null BaseUrl
            // leaves a relative URL, which is why the Uri below is built with RelativeOrAbsolute.
            string baseUrl = ((client.BaseUrl == null) ? "" : (client.BaseUrl.TrimEnd('/')));
            urlBuilder.Append(baseUrl).Append("/api/media/getmediainfo?");
            urlBuilder.Append("mediaId=").Append(Uri.EscapeDataString(client.ConvertToString(mediaId, CultureInfo.InvariantCulture)));
            HttpClient http = ((HttpClient)client.httpClient);
            using (HttpRequestMessage request = new HttpRequestMessage())
            {
                request.Method = new HttpMethod("GET");
                request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
                string url = urlBuilder.ToString();
                request.RequestUri = new System.Uri(url, System.UriKind.RelativeOrAbsolute);
                // With ResponseHeadersRead, the call returns once headers arrive and the body is
                // read later, so the response must stay undisposed until the finally block.
                HttpResponseMessage response = await http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                try
                {
                    Dictionary<string, IEnumerable<string>> headers = response.Headers.ToDictionary((h) => h.Key, (h) => h.Value);
                    if (response.Content != null && response.Content.Headers != null)
                    {
                        // A content header with the same key as a response header replaces it in
                        // the merged dictionary.
                        foreach (KeyValuePair<string, IEnumerable<string>> item in response.Content.Headers)
                            headers[item.Key] = item.Value;
                    }
                    int status = (int)response.StatusCode;
                    if (status >= 200 && status < 300)
                    {
                        ApiResponse<DisplayInfo> objectResponse = await client.ReadResponseAsync<DisplayInfo>(response, headers).ConfigureAwait(false);
                        // A success status with a null result still throws, carrying the raw body
                        // for inspection.
                        if (objectResponse.GetResult() == null)
                        {
                            throw new Api.Errors.ApiException(
                            "An unexpected server error occurred.", status, objectResponse.GetRawBody(), headers, null, request.RequestUri);
                        }
                        return objectResponse.GetResult();
                    }
                    else
                    {
                        // This stays null when the response has no content.
                        string responseData = null;
                        if (response.Content != null)
                            responseData = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Api.Errors.ApiException(
                        response.ReasonPhrase, status, responseData, headers, null, request.RequestUri);
                    }
                }
                finally
                {
                    if (response != null)
                        response.Dispose();
                }
            }
        }

    }
}
