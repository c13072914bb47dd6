/*
 * Defines an async call on QualityCheckClient that sends one hardware component and returns a
 * DeviceProfile. The component is serialized into a string request body, and the request URL is
 * built from a value taken from the client plus a fixed path. The request is sent through the
 * shared httpClient. Headers from the response and its content are gathered into one dictionary. A
 * 2xx status gives the deserialized profile, and anything else becomes an ApiException.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace DeviceApi
{
    #pragma warning disable 1591

    public partial class QualityCheckClient : ClientCore.IDeviceServiceClient
    {
        /// <returns>OK</returns>
        /// <exception cref="Api.Errors.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<DeviceProfiles.DeviceProfile> SendHardwareComponentAsync(App.Caching.PageCache hardwareComponent, System.Threading.CancellationToken cancellationToken)
        {
            // A null component is rejected before any URL or request is built, so no HTTP traffic
            // happens for it.
            if (hardwareComponent == null)
                throw new System.ArgumentNullException(SplitterHolder.Invoke(17644, SplitterHolder.Current));

            var client_ = this.httpClient;
            {
                var urlBuilder_ = new System.Text.StringBuilder();
                // If the client value from StaticHolder37 is null, an empty string is appended in
                // its place, so the URL falls back to just the second appended piece.
                BuilderAppender.Invoke(BuilderAppender.Invoke(urlBuilder_, StaticHolder37.Invoke(this, StaticHolder37.Spare) == null ? "" : StaticHolder34.Invoke(StaticHolder37.Invoke(this, StaticHolder37.Spare), new char[] { '/' }, StaticHolder34.Instance), BuilderAppender.Instance), SplitterHolder.Invoke(17682, SplitterHolder.Current), BuilderAppender.Instance);

                using (var request_ = new HttpRequestMessage())
                {
                    // The body is produced by SerializeContent with the lazily created
                    // serializerSettings, and the result is cast to string for StringContent.
                    var content_ = new StringContent((string)SerializeContent(hardwareComponent, this.serializerSettings.Value));
                    ContentHeaderWriter.Invoke(SingletonHolder63.Invoke(content_, SingletonHolder63.Instance01), SingletonHolder105.Invoke(SplitterHolder.Invoke(2704, SplitterHolder.Current), SingletonHolder105.Instance01), ContentHeaderWriter.Instance);
                    StaticHolder27.Invoke(request_, content_, StaticHolder27.Instance);
                    request_.Method = new System.Net.Http.HttpMethod(SplitterHolder.Invoke(14974, SplitterHolder.Current));
                    request_.Headers.Accept.Add(SlotHolder080.Invoke(SplitterHolder.Invoke(2704, SplitterHolder.Current), SlotHolder080.Slot080_01));
                    request_.RequestUri = new System.Uri(StaticHolder94.Invoke(urlBuilder_, StaticHolder94.Active), System.UriKind.RelativeOrAbsolute);

                    // ResponseHeadersRead lets the await finish once headers arrive, so the body
                    // is read later by ReadResponseAsync or the error branch.
                    var response_ = await StaticHolder82.Invoke(client_, request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken, StaticHolder82.Instance).ConfigureAwait(false);
                    try
                    {
                        // Response headers seed the dictionary, and content headers are merged in
                        // below. A content header with the same key overwrites the earlier entry
                        // through the indexer.
                        var headers_ = System.Linq.Enumerable.ToDictionary(SlotHolder119.Invoke(response_, SlotHolder119.Slot119_01), _ => _.Key, _ => _.Value);
                        if (ResponseContentAccessor.Invoke(response_, ResponseContentAccessor.Instance) != null && SingletonHolder63.Invoke(ResponseContentAccessor.Invoke(response_, ResponseContentAccessor.Instance), SingletonHolder63.Instance01) != null)
                        {
                            foreach (var item_ in SingletonHolder63.Invoke(ResponseContentAccessor.Invoke(response_, ResponseContentAccessor.Instance), SingletonHolder63.Instance01))
                                headers_[item_.Key] = item_.Value;
                        }

                        var status_ = (int)StatusCodeAccessor.Invoke(response_, StatusCodeAccessor.Instance01);
                        // Only statuses 200 through 299 count as success, so 204 enters this
                        // branch and 304 goes to the error branch.
                        if (status_ >= 200 && status_ < 300)
                        {
                            var objectResponse_ = await ReadResponseAsync<DeviceProfiles.DeviceProfile>(response_, headers_).ConfigureAwait(false);
                            // Even a 2xx status fails when the parsed data is null. The exception
                            // keeps the raw content so the caller can inspect it.
                            if (objectResponse_.GetData() == null)
                            {
                                throw new Api.Errors.ApiException(SplitterHolder.Invoke(15316, SplitterHolder.Current), status_, objectResponse_.GetContent(), (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, null, StaticHolder101.Invoke(request_, StaticHolder101.Default));
                            }
                            return objectResponse_.GetData();
                        }
                        else
                        {
                            // For a non-2xx status the body is read as a string only when content
                            // exists. Otherwise the exception carries null data with the status,
                            // for example 404.
                            string responseData_ = ResponseContentAccessor.Invoke(response_, ResponseContentAccessor.Instance) == null ? null : await ThemeHolder.Invoke(ResponseContentAccessor.Invoke(response_, ResponseContentAccessor.Instance), ThemeHolder.Current).ConfigureAwait(false);
                            throw new Api.Errors.ApiException(StaticHolder94.Invoke(response_, StaticHolder94.Temporary), status_, responseData_, (System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>>)headers_, null, StaticHolder101.Invoke(request_, StaticHolder101.Default));
                        }
                    }
                    finally
                    {
                        // This runs on the success return and on every throw after the send, so
                        // the response is always passed to SlotHolder060.
                        if (response_ != null)
                            SlotHolder060.Invoke(response_, SlotHolder060.Slot060_14);
                    }
                }
            }
        }
    }
}

#pragma warning restore  1591
