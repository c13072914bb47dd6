/*
 * Fetches the collection of registered device records over HTTP, using a URL built from an
 * optional base value and a fixed segment. A request is given a method and a header from lookups,
 * then sent through the shared client. The response headers and content headers are merged into
 * one dictionary. Status codes 200 to 299 are deserialized through ReadResponseAsync; a null
 * result, or any other status, becomes an ApiException carrying the status, headers and either the
 * body or a name.
 */
using System = global::System;

public partial class DeviceApiClient
{
    /// <summary>
    /// Gets the registered devices in this software environment
    /// </summary>
    /// <returns>OK</returns>
    /// <exception cref="Api.Errors.ApiException">A server side error occurred.</exception>
    public async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Evvovik.Api.AppServices.V4.Types.Device.RegisteredDeviceInfo>> GetRegisteredDevicesAsync(System.Threading.CancellationToken cancellationToken)
    {
        var urlBuilder = new System.Text.StringBuilder();
        // The base value is appended only when it is non-null, after passing through a helper
        // along with a '/' character array. When it is null, the URL holds only the next segment,
        // which UriKind.RelativeOrAbsolute lets stand as a relative URI.
        if (PropertyAccessor.qx6Q3SpN8(this, PropertyAccessor.Syu7y7BeFL) != null)
            urlBuilder.Append(StaticHolder34.qx6Q3SpN8(PropertyAccessor.qx6Q3SpN8(this, PropertyAccessor.Syu7y7BeFL), new char[]{'/'}, StaticHolder34.Instance));
        urlBuilder.Append(SplitterHolder.qx6Q3SpN8(21370, SplitterHolder.Current));
        var url = urlBuilder.ToString();
        var client = (System.Net.Http.HttpClient)httpClient;
        var disposeClient = false;
        try
        {
            using (var request = new System.Net.Http.HttpRequestMessage())
            {
                request.Method = new System.Net.Http.HttpMethod(SplitterHolder.qx6Q3SpN8(15306, SplitterHolder.Current));
                SlotHolder056.qx6Q3SpN8(StaticHolder81.qx6Q3SpN8(request, StaticHolder81.Instance), SlotHolder056.Slot056_01).Add(SlotHolder080.qx6Q3SpN8(SplitterHolder.qx6Q3SpN8(2704, SplitterHolder.Current), SlotHolder080.Slot080_01));
                request.RequestUri = new System.Uri(url, System.UriKind.RelativeOrAbsolute);

                // ResponseHeadersRead is passed, so the body may still be unread when this
                // returns; the response must stay undisposed until the branches below have read
                // its content.
                var response = await StaticHolder82.qx6Q3SpN8(client, request, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken, StaticHolder82.Instance).ConfigureAwait(false);
                var disposeResponse = true;
                try
                {
                    var headers = System.Linq.Enumerable.ToDictionary(SlotHolder119.qx6Q3SpN8(response, SlotHolder119.Slot119_01), header => header.Key, header => header.Value);
                    if (ResponseContentAccessor.qx6Q3SpN8(response, ResponseContentAccessor.hUqwitGyTU) != null && SingletonHolder63.qx6Q3SpN8(ResponseContentAccessor.qx6Q3SpN8(response, ResponseContentAccessor.hUqwitGyTU), SingletonHolder63.Instance01) != null)
                    {
                        foreach (var headerItem in SingletonHolder63.qx6Q3SpN8(ResponseContentAccessor.qx6Q3SpN8(response, ResponseContentAccessor.hUqwitGyTU), SingletonHolder63.Instance01))
                        {
                            // Content headers are assigned through the indexer, so a name present
                            // in both sets ends up with the content header's values.
                            headers[headerItem.Key] = headerItem.Value;
                        }
                    }
                    var status = (int)tureudwerPLAHRVJ1je.qx6Q3SpN8(response, tureudwerPLAHRVJ1je.Instance01);
                    // For example, 204 counts as success and goes to deserialization, while 199 or
                    // 300 falls to the error branch.
                    if (status >= 200 && status < 300)
                    {
                        var objectResponse = await ReadResponseAsync<System.Collections.Generic.ICollection<Evvovik.Api.AppServices.V4.Types.Device.RegisteredDeviceInfo>>(response, headers).ConfigureAwait(false);
                        // A success status whose body deserializes to null is still reported as an
                        // error, with the name from the result instead of a body.
                        if (objectResponse.GetValue() == null)
                        {
                            throw new Api.Errors.ApiException(SplitterHolder.qx6Q3SpN8(15316, SplitterHolder.Current), status, objectResponse.GetName(), headers, null, StaticHolder101.qx6Q3SpN8(request, StaticHolder101.Default));
                        }
                        return objectResponse.GetValue();
                    }
                    else
                    {
                        // When the response has no content object, the exception's body is null.
                        var responseData = ResponseContentAccessor.qx6Q3SpN8(response, ResponseContentAccessor.hUqwitGyTU) == null ? null : await ThemeHolder.qx6Q3SpN8(ResponseContentAccessor.qx6Q3SpN8(response, ResponseContentAccessor.hUqwitGyTU), ThemeHolder.Current).ConfigureAwait(false);
                        throw new Api.Errors.ApiException(StaticHolder94.qx6Q3SpN8(response, StaticHolder94.Temporary), status, responseData, headers, null, StaticHolder101.qx6Q3SpN8(request, StaticHolder101.Default));
                    }
                }
                finally
                {
                    // disposeResponse is set to true and never changed, so the response is
                    // disposed here on both the return and throw paths, after its content has been
                    // consumed.
                    if (disposeResponse)
                        SlotHolder060.qx6Q3SpN8(response, SlotHolder060.Slot060_14);
                }
            }
        }
        finally
        {
            if (disposeClient)
                SlotHolder060.qx6Q3SpN8(client, SlotHolder060.Slot060_15);
        }
    }
}
