namespace ByubCarlgBFWraW2jhT
{
    using System = global::System;

    public partial class ApiClient3 : ClientCore.IDeviceServiceClient
    {
        /// <summary>
        /// Sends the hardware set as a JSON body and returns the device record the service answers
        /// with. Any non-2xx status, or a 2xx with no deserializable body, ends in an ApiException.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<Api.Models.DeviceRecord> SendHardwareSetAsync(App.Devices.DeviceInfo2 hardwareSet, System.Threading.CancellationToken cancellationToken)
        {
            if (hardwareSet == null)
                throw new System.ArgumentNullException(SplitterHolder.qx6Q3SpN8(18224, SplitterHolder.Current));

            var urlBuilder_ = new System.Text.StringBuilder();
            // The base URL has its trailing '/' characters trimmed before the route is appended,
            // so the joined URL doesn't get a doubled slash. A null base URL leaves only the
            // route, which is then treated as relative.
            BuilderAppender.qx6Q3SpN8(BuilderAppender.qx6Q3SpN8(urlBuilder_, PropertyAccessor.qx6Q3SpN8(this, PropertyAccessor.BJW7M45uaK) != null ? StaticHolder34.qx6Q3SpN8(PropertyAccessor.qx6Q3SpN8(this, PropertyAccessor.BJW7M45uaK), new char[]{'/'}, StaticHolder34.Instance) : "", BuilderAppender.o7XxMI5juM), SplitterHolder.qx6Q3SpN8(20316, SplitterHolder.Current), BuilderAppender.o7XxMI5juM);

            // The shared client is never disposed here because disposeClient_ stays false.
            var client_ = httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    // The serializer settings are created lazily once and reused for every
                    // request.
                    var content_ = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(hardwareSet, lazySerializerSettings.Value));
                    content_.Headers.ContentType = SingletonHolder105.qx6Q3SpN8(SplitterHolder.qx6Q3SpN8(2704, SplitterHolder.Current), SingletonHolder105.Instance01);
                    request_.Content = content_;
                    request_.Method = new System.Net.Http.HttpMethod(SplitterHolder.qx6Q3SpN8(14974, SplitterHolder.Current));
                    request_.Headers.Accept.Add(SlotHolder080.qx6Q3SpN8(SplitterHolder.qx6Q3SpN8(2704, SplitterHolder.Current), SlotHolder080.Slot080_01));
                    request_.RequestUri = new System.Uri(urlBuilder_.ToString(), System.UriKind.RelativeOrAbsolute);

                    // ResponseHeadersRead returns as soon as headers arrive, so the body is read
                    // later from the still-open response, which is why the response must be kept
                    // alive until it is read.
                    var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Content headers are merged over response headers, so on a duplicate key
                        // the content header wins.
                        System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<string>> headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        var status_ = (int)response_.StatusCode;
                        if (status_ >= 200 && status_ < 300)
                        {
                            var objectResponse_ = await ReadResponse<Api.Models.DeviceRecord>(response_, headers_).ConfigureAwait(false);
                            // A success status with an empty or null body is still treated as a
                            // failure, and the raw body is kept for diagnosis.
                            if (objectResponse_.GetResult() == null)
                            {
                                throw new Api.Errors.ApiException(SplitterHolder.qx6Q3SpN8(15316, SplitterHolder.Current), status_, objectResponse_.GetRawBody(), headers_, null, StaticHolder101.qx6Q3SpN8(request_, StaticHolder101.Default));
                            }
                            return objectResponse_.GetResult();
                        }
                        else
                        {
                            // On an error status the body is read as text, if present, so the
                            // exception carries what the service sent.
                            var responseData_ = response_.Content == null ? null : await ThemeHolder.qx6Q3SpN8(response_.Content, ThemeHolder.Current).ConfigureAwait(false);
                            throw new Api.Errors.ApiException(StaticHolder94.qx6Q3SpN8(response_, StaticHolder94.Temporary), status_, responseData_, headers_, null, StaticHolder101.qx6Q3SpN8(request_, StaticHolder101.Default));
                        }
                    }
                    finally
                    {
                        if (disposeResponse_)
                            SlotHolder060.qx6Q3SpN8(response_, SlotHolder060.Slot060_14);
                    }
                }
            }
            finally
            {
                if (disposeClient_)
                    SlotHolder060.qx6Q3SpN8(client_, SlotHolder060.Slot060_15);
            }
        }
    }
}
