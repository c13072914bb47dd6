/*
 * Fetches a media item's volume header over HTTP and returns it deserialized. The method builds
 * the URL from the client's base address and the media id, sends a request with one added header
 * through the shared httpClient, and reads the response. A 2xx status with a non-null body yields
 * the result. A 2xx status with a null result, or any other status, raises ApiException carrying
 * the status, body and merged headers.
 */
using System.Linq;

namespace GeneratedApiClient2
{
    public partial class MediaApiClient
    {
        private async System.Threading.Tasks.Task<global::Evvovik.Api.AppServices.Latest.Types.Media.VolumeHeader> GetVolumeHeaderAsync(System.Guid mediaId, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder_ = new System.Text.StringBuilder();
            // When the base-address property is non-null, it is passed to a helper together with
            // the '/' character set before being appended. When it is null, an empty string is
            // appended, so the URL starts with the fixed path fragment alone.
            BuilderAppender.qx6Q3SpN8(BuilderAppender.qx6Q3SpN8(urlBuilder_, PropertyAccessor.qx6Q3SpN8(this, PropertyAccessor.c4q7iEo8IX) != null ? StaticHolder34.qx6Q3SpN8(PropertyAccessor.qx6Q3SpN8(this, PropertyAccessor.c4q7iEo8IX), new char[] { '/' }, StaticHolder34.Instance) : string.Empty, BuilderAppender.o7XxMI5juM), SplitterHolder.qx6Q3SpN8(24392, SplitterHolder.Current), BuilderAppender.o7XxMI5juM);
            // Appends a second fixed fragment and the mediaId, which is formatted through the
            // client's parameter formatter with a culture-style argument.
            SingletonHolder19.qx6Q3SpN8(urlBuilder_, SplitterHolder.qx6Q3SpN8(24054, SplitterHolder.Current), PhaseKeys.qx6Q3SpN8(ParameterFormatter.qx6Q3SpN8(this, (object)mediaId, SingletonHolder64.qx6Q3SpN8(SingletonHolder64.Instance01), ParameterFormatter.VZF7a69Z0n), PhaseKeys.Middle), SingletonHolder19.Instance01);
            var client_ = httpClient;
            // Stays false because client_ is the shared field, so the outer finally never disposes
            // it.
            var disposeClient_ = false;
            try
            {
                var request_ = new global::System.Net.Http.HttpRequestMessage();
                try
                {
                    RouteHolder.qx6Q3SpN8(request_, new global::System.Net.Http.HttpMethod(SplitterHolder.qx6Q3SpN8(15306, SplitterHolder.Current)), RouteHolder.Current);
                    SlotHolder056.qx6Q3SpN8(StaticHolder81.qx6Q3SpN8(request_, StaticHolder81.Instance), SlotHolder056.Slot056_01).Add(SlotHolder080.qx6Q3SpN8(SplitterHolder.qx6Q3SpN8(2704, SplitterHolder.Current), SlotHolder080.Slot080_01));
                    var url_ = StaticHolder94.qx6Q3SpN8(urlBuilder_, StaticHolder94.Active);
                    StatusHolder.qx6Q3SpN8(request_, new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute), StatusHolder.Failed);
                    // ResponseHeadersRead returns once the headers arrive and leaves the body
                    // unread on the connection. The response must therefore be disposed in the
                    // finally block below.
                    var response_ = await StaticHolder82.qx6Q3SpN8(client_, request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken, StaticHolder82.Instance).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Starts from the response headers. Content headers, when content exists,
                        // are then copied in with the indexer, so a content header replaces a
                        // response header that has the same key.
                        var headers_ = SlotHolder119.qx6Q3SpN8(response_, SlotHolder119.Slot119_01).ToDictionary(h_ => h_.Key, h_ => h_.Value);
                        if (ResponseContentAccessor.qx6Q3SpN8(response_, ResponseContentAccessor.hUqwitGyTU) != null && SingletonHolder63.qx6Q3SpN8(ResponseContentAccessor.qx6Q3SpN8(response_, ResponseContentAccessor.hUqwitGyTU), SingletonHolder63.Instance01) != null)
                        {
                            foreach (var item_ in SingletonHolder63.qx6Q3SpN8(ResponseContentAccessor.qx6Q3SpN8(response_, ResponseContentAccessor.hUqwitGyTU), SingletonHolder63.Instance01))
                            {
                                headers_[item_.Key] = item_.Value;
                            }
                        }
                        var status_ = (int)tureudwerPLAHRVJ1je.qx6Q3SpN8(response_, tureudwerPLAHRVJ1je.Instance01);
                        // Only codes 200 to 299 count as success; for example, 204 reaches the
                        // deserializer, and 304 goes to the error branch.
                        if (status_ >= 200 && status_ < 300)
                        {
                            var result_ = await ReadResponseAsync<global::Evvovik.Api.AppServices.Latest.Types.Media.VolumeHeader>(response_, headers_).ConfigureAwait(false);
                            // A success whose body deserializes to null is still treated as an
                            // error, and the raw body text is reported.
                            if (result_.GetResult() == null)
                            {
                                throw new global::Api.Errors.ApiException(SplitterHolder.qx6Q3SpN8(15316, SplitterHolder.Current), status_, result_.GetRawBody(), headers_, null, StaticHolder101.qx6Q3SpN8(request_, StaticHolder101.Default));
                            }
                            return result_.GetResult();
                        }
                        else
                        {
                            // Reads the body as the error payload only when content exists;
                            // otherwise the exception gets null.
                            var responseData_ = ResponseContentAccessor.qx6Q3SpN8(response_, ResponseContentAccessor.hUqwitGyTU) == null ? null : await ThemeHolder.qx6Q3SpN8(ResponseContentAccessor.qx6Q3SpN8(response_, ResponseContentAccessor.hUqwitGyTU), ThemeHolder.Current).ConfigureAwait(false);
                            throw new global::Api.Errors.ApiException(StaticHolder94.qx6Q3SpN8(response_, StaticHolder94.Temporary), status_, responseData_, headers_, null, StaticHolder101.qx6Q3SpN8(request_, StaticHolder101.Default));
                        }
                    }
                    finally
                    {
                        // The flag never changes from true here, so the response is disposed on
                        // every path, including thrown exceptions.
                        if (disposeResponse_)
                        {
                            SlotHolder060.qx6Q3SpN8(response_, SlotHolder060.Slot060_14);
                        }
                    }
                }
                finally
                {
                    if (request_ != null)
                    {
                        SlotHolder060.qx6Q3SpN8(request_, SlotHolder060.Slot060_01);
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
