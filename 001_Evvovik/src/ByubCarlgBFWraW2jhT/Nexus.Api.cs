/*
 * Sends a PageCache as a JSON request body to a service endpoint and turns the reply into a
 * DeviceProfile. InitializeAsync builds the request message, its content and its URL, then sends
 * it through the httpClient field. It gathers the response and content headers into one dictionary
 * and passes a 2xx reply to ReadResponse to deserialize. Any other status, or a 2xx reply whose
 * parsed result is null, is thrown as an ApiException carrying the status, body and headers.
 */
namespace ByubCarlgBFWraW2jhT
{
    using System = global::System;

    public partial class ApiClient3 : ClientCore.IDeviceServiceClient
    {
        /// <returns>OK</returns>
        /// <exception cref="global::Api.Errors.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<DeviceProfiles.DeviceProfile> InitializeAsync(App.Caching.PageCache hardwareComponent, System.Threading.CancellationToken cancellationToken)
        {
            // The null check runs before any request is built, so a missing argument never reaches
            // the network.
            if (hardwareComponent == null)
                throw new System.ArgumentNullException(SplitterHolder.qx6Q3SpN8(17644, SplitterHolder.Current));

            var client_ = httpClient;
            // This flag stays false in this method, so the httpClient field is not disposed in the
            // outer finally and can serve later calls.
            var disposeClient_ = false;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    // The serializer settings come from a Lazy field, so they are created on first
                    // use and then reused across calls.
                    var asc = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(hardwareComponent, lazySerializerSettings.Value));
                    ContentHeaderWriter.qx6Q3SpN8(SingletonHolder63.qx6Q3SpN8(asc, SingletonHolder63.Instance01), SingletonHolder105.qx6Q3SpN8(SplitterHolder.qx6Q3SpN8(2704, SplitterHolder.Current), SingletonHolder105.Instance01), ContentHeaderWriter.BNg5j7sgvQ);
                    StaticHolder27.qx6Q3SpN8(request_, asc, StaticHolder27.W8BwodlolZ);
                    RouteHolder.qx6Q3SpN8(request_, new System.Net.Http.HttpMethod(SplitterHolder.qx6Q3SpN8(14974, SplitterHolder.Current)), RouteHolder.Current);
                    SlotHolder056.qx6Q3SpN8(StaticHolder81.qx6Q3SpN8(request_, StaticHolder81.Instance), SlotHolder056.Slot056_01).Add(SlotHolder080.qx6Q3SpN8(SplitterHolder.qx6Q3SpN8(2704, SplitterHolder.Current), SlotHolder080.Slot080_01));
                    var url_ = new System.Text.StringBuilder();
                    // The URL is a prefix read from this instance, run through a helper with a '/'
                    // character when it is non-null and empty otherwise, followed by a fixed path
                    // string.
                    BuilderAppender.qx6Q3SpN8(BuilderAppender.qx6Q3SpN8(url_, PropertyAccessor.qx6Q3SpN8(this, PropertyAccessor.BJW7M45uaK) != null ? StaticHolder34.qx6Q3SpN8(PropertyAccessor.qx6Q3SpN8(this, PropertyAccessor.BJW7M45uaK), new char[] { '/' }, StaticHolder34.Instance) : "", BuilderAppender.o7XxMI5juM), SplitterHolder.qx6Q3SpN8(19804, SplitterHolder.Current), BuilderAppender.o7XxMI5juM);
                    StatusHolder.qx6Q3SpN8(request_, new System.Uri(StaticHolder94.qx6Q3SpN8(url_, StaticHolder94.Active), System.UriKind.RelativeOrAbsolute), StatusHolder.Failed);
                    // With ResponseHeadersRead the call returns once headers arrive, so the body
                    // stays unread on the open response, and the inner finally must dispose it.
                    var response_ = await StaticHolder82.qx6Q3SpN8(client_, request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken, StaticHolder82.Instance).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        var headers_ = System.Linq.Enumerable.ToDictionary(SlotHolder119.qx6Q3SpN8(response_, SlotHolder119.Slot119_01), kvp => kvp.Key, kvp => kvp.Value);
                        // Content headers are merged after the response headers. Assigning through
                        // the indexer means a key present in both keeps the content header's
                        // value.
                        if (ResponseContentAccessor.qx6Q3SpN8(response_, ResponseContentAccessor.hUqwitGyTU) != null && SingletonHolder63.qx6Q3SpN8(ResponseContentAccessor.qx6Q3SpN8(response_, ResponseContentAccessor.hUqwitGyTU), SingletonHolder63.Instance01) != null)
                        {
                            foreach (var item_ in SingletonHolder63.qx6Q3SpN8(ResponseContentAccessor.qx6Q3SpN8(response_, ResponseContentAccessor.hUqwitGyTU), SingletonHolder63.Instance01))
                                headers_[item_.Key] = item_.Value;
                        }
                        var status_ = (int)tureudwerPLAHRVJ1je.qx6Q3SpN8(response_, tureudwerPLAHRVJ1je.Instance01);
                        // Only 200 to 299 count as success. A 204 with an empty body still enters
                        // this branch, parses to a null result, and is thrown as an error below.
                        if (status_ >= 200 && status_ < 300)
                        {
                            var objectResponse_ = await ReadResponse<DeviceProfiles.DeviceProfile>(response_, headers_).ConfigureAwait(false);
                            if (objectResponse_.GetResult() == null)
                                throw new Api.Errors.ApiException(SplitterHolder.qx6Q3SpN8(15316, SplitterHolder.Current), status_, objectResponse_.GetRawBody(), headers_, null, StaticHolder101.qx6Q3SpN8(request_, StaticHolder101.Default));
                            return objectResponse_.GetResult();
                        }
                        else
                        {
                            // When the response has no content, the exception gets a null body
                            // instead of a read string.
                            var responseData_ = ResponseContentAccessor.qx6Q3SpN8(response_, ResponseContentAccessor.hUqwitGyTU) == null ? null : await ThemeHolder.qx6Q3SpN8(ResponseContentAccessor.qx6Q3SpN8(response_, ResponseContentAccessor.hUqwitGyTU), ThemeHolder.Current).ConfigureAwait(false);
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
