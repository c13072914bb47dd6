/*
 * Fetches a device profile for a given name over HTTP and turns the response status into either a
 * profile, null or an exception. The method builds the request URL, sends a request through the
 * shared httpClient field, gathers response and content headers into one dictionary, then branches
 * on the status code. Successful bodies are decoded by ReadResponseAsync; other statuses raise
 * ApiException carrying the status, the body text and the headers.
 */
using System.Linq;

namespace DeviceApi
{
    public partial class QualityCheckClient : ClientCore.IDeviceServiceClient
    {
        public async System.Threading.Tasks.Task<DeviceProfiles.DeviceProfile> GetDeviceProfileAsync(string name, System.Threading.CancellationToken cancellationToken)
        {
                // Rejects a null name before any URL building or network call.
                if (name == null)
                    throw new System.ArgumentNullException(SplitterHolder.qx6Q3SpN8(17866, SplitterHolder.Current));
                
                var urlBuilder_ = new System.Text.StringBuilder();
                BuilderAppender.qx6Q3SpN8(BuilderAppender.qx6Q3SpN8(urlBuilder_, StaticHolder37.qx6Q3SpN8(this, StaticHolder37.Spare) != null ? StaticHolder34.qx6Q3SpN8(StaticHolder37.qx6Q3SpN8(this, StaticHolder37.Spare), new char[]{'/'}, StaticHolder34.Instance) : "", BuilderAppender.o7XxMI5juM), SplitterHolder.qx6Q3SpN8(17878, SplitterHolder.Current), BuilderAppender.o7XxMI5juM);
                SingletonHolder19.qx6Q3SpN8(urlBuilder_, SplitterHolder.qx6Q3SpN8(17942, SplitterHolder.Current), PhaseKeys.qx6Q3SpN8(ParameterFormatter.qx6Q3SpN8(this, name, SingletonHolder64.qx6Q3SpN8(SingletonHolder64.Instance01), ParameterFormatter.dwb5RTFKlT), PhaseKeys.Middle), SingletonHolder19.Instance01);

                var client_ = httpClient;
                // Stays false for the whole method, so the finally block below never disposes the
                // shared client.
                var disposeClient_ = false;
                try
                {
                    using (var request_ = new System.Net.Http.HttpRequestMessage())
                    {
                        request_.Method = new System.Net.Http.HttpMethod(SplitterHolder.qx6Q3SpN8(15306, SplitterHolder.Current));
                        SlotHolder056.qx6Q3SpN8(StaticHolder81.qx6Q3SpN8(request_, StaticHolder81.Instance), SlotHolder056.Slot056_01).Add(SlotHolder080.qx6Q3SpN8(SplitterHolder.qx6Q3SpN8(2704, SplitterHolder.Current), SlotHolder080.Slot080_01));
                        request_.RequestUri = new System.Uri(urlBuilder_.ToString(), System.UriKind.RelativeOrAbsolute);

                        // ResponseHeadersRead lets SendAsync return once headers arrive, so the
                        // body is read later by ReadResponseAsync or the error branch.
                        var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                        // Always true here, so the finally disposes the response on every path,
                        // including when an ApiException is thrown.
                        var disposeResponse_ = true;
                        try
                        {
                            var headers_ = response_.Headers.ToDictionary(h_ => h_.Key, h_ => h_.Value);
                            if (response_.Content != null && response_.Content.Headers != null)
                            {
                                // Content headers overwrite any response header with the same key,
                                // so each key keeps one value list.
                                foreach (var item_ in response_.Content.Headers)
                                    headers_[item_.Key] = item_.Value;
                            }

                            var status_ = (int)response_.StatusCode;
                            // A 204 is checked before the 2xx range, so it yields null instead of
                            // trying to decode an empty body; for example 200 or 201 fall through
                            // to decoding.
                            if (status_ == 204)
                            {
                                return null;
                            }
                            else if (status_ >= 200 && status_ < 300)
                            {
                                var objectResponse_ = await ReadResponseAsync<DeviceProfiles.DeviceProfile>(response_, headers_).ConfigureAwait(false);
                                // A 2xx status whose decoded data is null is still treated as an
                                // error.
                                if (objectResponse_.GetData() == null)
                                    throw new Api.Errors.ApiException(SplitterHolder.qx6Q3SpN8(15316, SplitterHolder.Current), status_, objectResponse_.GetContent(), headers_, null, StaticHolder101.qx6Q3SpN8(request_, StaticHolder101.Default));
                                return objectResponse_.GetData();
                            }
                            else
                            {
                                // Reads the body text only when content exists; for a 404 with a
                                // body, that text goes into the exception.
                                var responseText_ = ( response_.Content == null ) ? null : await ThemeHolder.qx6Q3SpN8(response_.Content, ThemeHolder.Current).ConfigureAwait(false);
                                throw new Api.Errors.ApiException(StaticHolder94.qx6Q3SpN8(response_, StaticHolder94.Temporary), status_, responseText_, headers_, null, StaticHolder101.qx6Q3SpN8(request_, StaticHolder101.Default));
                            }
                        }
                        finally
                        {
                            if (disposeResponse_)
                            {
                                response_.Dispose();
                            }
                        }
                    }
                }
                finally
                {
                    if (disposeClient_)
                    {
                        SlotHolder060.qx6Q3SpN8(client_, SlotHolder060.Slot060_15);
                    }
                }
            }

    }

}
