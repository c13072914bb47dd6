namespace ApiClients {
    using System.Linq;
    using System.Text;
    using System.Net.Http;
    using System;

    public partial class ApiClient3 : ClientCore.IDeviceServiceClient
    {
        public async System.Threading.Tasks.Task<DeviceModels.DeviceInfo2> PostDeviceAsync(DeviceModels.DeviceRequest device, System.Threading.CancellationToken @cancellationToken)
        {
            // The device must not be null, since it is serialized as the request body.
            if (device == null)
                throw new System.ArgumentNullException(@"device");

            var sb = new System.Text.StringBuilder();
            // With no BaseUrl the address stays relative, which UriKind.RelativeOrAbsolute
            // accepts, leaving resolution to the client's own base address.
            if (BaseUrl != null)
                sb.Append(BaseUrl.TrimEnd('/'));
            sb.Append("/CYFjyJrdmXN8MLJrZQ4/ByubCarlgBFWraW2jhT");
            var _url = sb.ToString();

            var _client = httpClient;
            // The shared client is never disposed here because this flag stays false.
            var disposeClient_ = false;
            try {
                using (var _request = new System.Net.Http.HttpRequestMessage())
                {
                    _request.Content = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(device, lazySerializerSettings.Value));
                    _request.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    _request.Method = new System.Net.Http.HttpMethod("POST");
                    _request.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    _request.RequestUri = new System.Uri(_url, System.UriKind.RelativeOrAbsolute);

                    // ResponseHeadersRead returns once headers arrive, so the body is still
                    // streamed from the connection; the response must stay undisposed until it is
                    // read below.
                    var _response = await _client.SendAsync(_request, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Response and content headers are merged into one dictionary for the
                        // exception; a content header with the same key overwrites the response
                        // header.
                        var _headers = System.Linq.Enumerable.ToDictionary(_response.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (_response.Content != null && _response.Content.Headers != null)
                        {
                            foreach (var item_ in _response.Content.Headers)
                                _headers[item_.Key] = item_.Value;
                        }

                    var status_ = (int)_response.StatusCode;
                    if (status_ >= 200 && status_ < 300) {
                        var objectResponse_ = await ReadResponse<DeviceModels.DeviceInfo2>(_response, _headers).ConfigureAwait(false);
                        // A 2xx response whose body deserializes to null is treated as an error,
                        // so callers never receive a null device info.
                        if (objectResponse_.GetResult() == null)
                        {
                            throw new Api.Errors.ApiException("Response was null which was not expected.", status_, objectResponse_.GetRawBody(), _headers, null, _request.RequestUri);
                        }
                        return objectResponse_.GetResult();
                    } else {
                        // The body is read as text only for the error, and is null when the
                        // response has no content.
                        var responseText_ = (_response.Content == null) ? null : await _response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new Api.Errors.ApiException(@"The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, _headers, null, _request.RequestUri);
                    }
                    }
                    finally
                    {
                        if (disposeResponse_)
                            ((System.IDisposable)_response).Dispose();
                    }
                }
            }
            finally
            {
                if (disposeClient_)
                    ((System.IDisposable)_client).Dispose();
            }
        }
    }
}
