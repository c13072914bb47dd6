/*
 * Fetches one device profile by name from a web service and maps the response status to a result.
 * The method builds a URL from the instance's base address and the name, and sends the request
 * through the shared httpClient. A 204 yields null, other 2xx codes are deserialized through
 * ReadResponse, and any other status becomes an ApiException carrying the status, body and merged
 * headers. Nested try/finally blocks run cleanup for the response, then the request, then the
 * client, the last only when flagged.
 */
namespace ApiClients
{
    using System = global::System;

    public partial class ApiClient3 : ClientCore.IDeviceServiceClient
    {
                private async global::System.Threading.Tasks.Task<DeviceProfiles.DeviceProfile> GetDeviceProfileAsync(string name, global::System.Threading.CancellationToken cancellationToken)
                {
                    var client_ = httpClient;
                    // This stays false, so the final cleanup never acts on the instance's
                    // httpClient, which outlives each call.
                    var disposeClient_ = false;
                    try {
                        // A null name is rejected before any URL or request is built, so the inner
                        // cleanup blocks have nothing to handle yet.
                        if (name == null) {
                            throw new global::System.ArgumentNullException(SplitterHolder.qx6Q3SpN8(17866, SplitterHolder.Current));
                        }

                        // The URL is assembled here in order: a base-address value read from the
                        // instance, or an empty string when that value is null, then a fixed
                        // segment, then the name formatted by ParameterFormatter.
                        var urlBuilder_ = new global::System.Text.StringBuilder();
                        BuilderAppender.qx6Q3SpN8(BuilderAppender.qx6Q3SpN8(urlBuilder_, PropertyAccessor.qx6Q3SpN8(this, PropertyAccessor.BJW7M45uaK) != null ? StaticHolder34.qx6Q3SpN8(PropertyAccessor.qx6Q3SpN8(this, PropertyAccessor.BJW7M45uaK), new char[]{'/'}, StaticHolder34.Instance) : "", BuilderAppender.o7XxMI5juM), SplitterHolder.qx6Q3SpN8(19980, SplitterHolder.Current), BuilderAppender.o7XxMI5juM);
                        SingletonHolder19.qx6Q3SpN8(urlBuilder_, SplitterHolder.qx6Q3SpN8(17942, SplitterHolder.Current), PhaseKeys.qx6Q3SpN8(ParameterFormatter.qx6Q3SpN8(this, name, SingletonHolder64.qx6Q3SpN8(SingletonHolder64.Instance01), ParameterFormatter.yGO7eVoxqq), PhaseKeys.Middle), SingletonHolder19.Instance01);

                        var request_ = new global::System.Net.Http.HttpRequestMessage();
                        try
                        {
                            RouteHolder.qx6Q3SpN8(request_, new global::System.Net.Http.HttpMethod(SplitterHolder.qx6Q3SpN8(15306, SplitterHolder.Current)), RouteHolder.Current);
                            SlotHolder056.qx6Q3SpN8(StaticHolder81.qx6Q3SpN8(request_, StaticHolder81.Instance), SlotHolder056.Slot056_01).Add(SlotHolder080.qx6Q3SpN8(SplitterHolder.qx6Q3SpN8(2704, SplitterHolder.Current), SlotHolder080.Slot080_01));
                            StatusHolder.qx6Q3SpN8(request_, new global::System.Uri(StaticHolder94.qx6Q3SpN8(urlBuilder_, StaticHolder94.Active), global::System.UriKind.RelativeOrAbsolute), StatusHolder.Failed);
                            // The call receives ResponseHeadersRead and the token, so with
                            // HttpClient the send can finish once headers arrive. The body is read
                            // later, by ReadResponse or by the error path.
                            var response_ = await StaticHolder82.qx6Q3SpN8(client_, request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken, StaticHolder82.Instance).ConfigureAwait(false);
                            var disposeResponse_ = true;
                            try
                            {
                                // Response headers are copied first. When there is content, the
                                // loop below merges the content headers in and overwrites any key
                                // that already exists.
                                var headers_ = global::System.Linq.Enumerable.ToDictionary(SlotHolder119.qx6Q3SpN8(response_, SlotHolder119.Slot119_01), _ => _.Key, _ => _.Value);
                                if (ResponseContentAccessor.qx6Q3SpN8(response_, ResponseContentAccessor.hUqwitGyTU) != null && SingletonHolder63.qx6Q3SpN8(ResponseContentAccessor.qx6Q3SpN8(response_, ResponseContentAccessor.hUqwitGyTU), SingletonHolder63.Instance01) != null)
                                {
                                    var enumerator_ = SlotHolder040.qx6Q3SpN8(SingletonHolder63.qx6Q3SpN8(ResponseContentAccessor.qx6Q3SpN8(response_, ResponseContentAccessor.hUqwitGyTU), SingletonHolder63.Instance01), SlotHolder040.Slot040_01);
                                    try
                                    {
                                        while (EnumeratorAdvancer.qx6Q3SpN8(enumerator_, EnumeratorAdvancer.CPKqIAeVbW))
                                        {
                                            var item_ = enumerator_.Current;
                                            headers_[item_.Key] = item_.Value;
                                        }
                                    }
                                    finally
                                    {
                                        if (enumerator_ != null)
                                            SlotHolder060.qx6Q3SpN8(enumerator_, SlotHolder060.Slot060_01);
                                    }
                                }

                                // The status is cast to int so it can be tested against ranges.
                                // For example, 204 returns null before any body is read, 200 goes
                                // to deserialization, and 404 falls through to the error branch.
                                var status_ = (int)tureudwerPLAHRVJ1je.qx6Q3SpN8(response_, tureudwerPLAHRVJ1je.Instance01);
                                if (status_ == 204)
                                {
                                    return null;
                                }
                                else
                                if (status_ >= 200 && status_ < 300)
                                {
                                    var objectResponse_ = await ReadResponse<DeviceProfiles.DeviceProfile>(response_, headers_).ConfigureAwait(false);
                                    // A 2xx body that deserializes to null is thrown as an error,
                                    // not returned. Only an explicit 204 gives the caller null.
                                    if (objectResponse_.GetResult() == null)
                                        throw new Api.Errors.ApiException(SplitterHolder.qx6Q3SpN8(15316, SplitterHolder.Current), status_, objectResponse_.GetRawBody(), headers_, null, StaticHolder101.qx6Q3SpN8(request_, StaticHolder101.Default));
                                    return objectResponse_.GetResult();
                                }
                                else
                                {
                                    // With no content the exception gets a null body. Otherwise
                                    // the body is awaited first so it can be attached alongside
                                    // the status and headers.
                                    var responseData_ = ResponseContentAccessor.qx6Q3SpN8(response_, ResponseContentAccessor.hUqwitGyTU) == null ? null : await ThemeHolder.qx6Q3SpN8(ResponseContentAccessor.qx6Q3SpN8(response_, ResponseContentAccessor.hUqwitGyTU), ThemeHolder.Current).ConfigureAwait(false);
                                    throw new Api.Errors.ApiException(StaticHolder94.qx6Q3SpN8(response_, StaticHolder94.Temporary), status_, responseData_, headers_, null, StaticHolder101.qx6Q3SpN8(request_, StaticHolder101.Default));
                                }
                            }
                            finally
                            {
                                // Nothing here clears disposeResponse_, so this cleanup runs on
                                // every exit, including after an ApiException is thrown above.
                                if (disposeResponse_)
                                    SlotHolder060.qx6Q3SpN8(response_, SlotHolder060.Slot060_14);
                            }
                        }
                        finally
                        {
                            // Request cleanup comes only after the response block's finally has
                            // run, matching the reverse order in which the two were created.
                            if (request_ != null)
                                SlotHolder060.qx6Q3SpN8(request_, SlotHolder060.Slot060_01);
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
