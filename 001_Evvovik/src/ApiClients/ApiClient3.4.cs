/*
 * Fetches a collection of device profiles for a serial number over HTTP, as part of the ApiClient3
 * partial class that implements ClientCore.IDeviceServiceClient. The request URL is built from a
 * base address and the formatted serial number. The request is sent through the shared httpClient
 * field. Every outcome either returns the parsed result or throws Api.Errors.ApiException, which
 * carries the status, body and merged headers.
 */
namespace ApiClients
{


    public partial class ApiClient3 : ClientCore.IDeviceServiceClient
    {

        /// <returns>Success</returns>
        /// <exception cref="Api.Errors.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<DeviceProfiles.DeviceProfile>> GetAllMissingProvisioningsAsync(string serialNumber, System.Threading.CancellationToken cancellationToken)
        {
            // A null serial number is rejected before any URL building or network work begins.
            if (serialNumber == null)
                throw new System.ArgumentNullException(SplitterHolder.Invoke(17722, SplitterHolder.Current));

            System.Text.StringBuilder __urlBuilder = new System.Text.StringBuilder();
            // If the accessor returns a non-null base value, it is passed to a helper along with a
            // '/' character array. Otherwise a fixed fallback string is used. A further path
            // segment is then appended.
            BuilderAppender.Invoke(BuilderAppender.Invoke(__urlBuilder, PropertyAccessor.Invoke(this, PropertyAccessor.Instance) != null ? StaticHolder34.Invoke(PropertyAccessor.Invoke(this, PropertyAccessor.Instance), new[] { '/' }, StaticHolder34.Instance) : SplitterHolder.Invoke(193, SplitterHolder.Current), BuilderAppender.Instance), SplitterHolder.Invoke(19870, SplitterHolder.Current), BuilderAppender.Instance);
            // The serial number is formatted by ParameterFormatter before it is written into the
            // builder.
            SingletonHolder19.Invoke(__urlBuilder, SplitterHolder.Invoke(17834, SplitterHolder.Current), PhaseKeys.Invoke(ParameterFormatter.Invoke(this, serialNumber, SingletonHolder64.Invoke(SingletonHolder64.Instance01), ParameterFormatter.Instance), PhaseKeys.Middle), SingletonHolder19.Instance01);

            var client_ = (System.Net.Http.HttpClient)httpClient;
            // This flag stays false, so the finally block below never disposes the shared client.
            var disposeClient_ = false;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    request_.Method = new System.Net.Http.HttpMethod(SplitterHolder.Invoke(15306, SplitterHolder.Current));
                    SlotHolder056.Invoke(StaticHolder81.Invoke(request_, StaticHolder81.Instance), SlotHolder056.Slot056_01).Add(SlotHolder080.Invoke(SplitterHolder.Invoke(2704, SplitterHolder.Current), SlotHolder080.Slot080_01));

                    var url_ = StaticHolder94.Invoke(__urlBuilder, StaticHolder94.Active);
                    // RelativeOrAbsolute accepts the built string whether or not it carries a
                    // scheme and host.
                    StatusHolder.Invoke(request_, new System.Uri(url_, System.UriKind.RelativeOrAbsolute), StatusHolder.Failed);

                    // ResponseHeadersRead lets the await finish once headers arrive, so the body
                    // is still streamed when it is read later.
                    var response_ = await StaticHolder82.Invoke(client_, request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken, StaticHolder82.Instance).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Response headers are copied first. Content headers then overwrite any
                        // entries with the same key.
                        var headers_ = System.Linq.Enumerable.ToDictionary(SlotHolder119.Invoke(response_, SlotHolder119.Slot119_01), h_ => h_.Key, h_ => h_.Value);
                        if (ResponseContentAccessor.Invoke(response_, ResponseContentAccessor.Instance) != null && SingletonHolder63.Invoke(ResponseContentAccessor.Invoke(response_, ResponseContentAccessor.Instance), SingletonHolder63.Instance01) != null)
                        {
                            foreach (var item_ in SingletonHolder63.Invoke(ResponseContentAccessor.Invoke(response_, ResponseContentAccessor.Instance), SingletonHolder63.Instance01))
                                headers_[item_.Key] = item_.Value;
                        }

                        var status_ = (int)StatusCodeAccessor.Invoke(response_, StatusCodeAccessor.Instance01);
                        // Any code from 200 through 299 counts as success. For example, 204 takes
                        // this branch and 300 does not.
                        if (status_ >= 200 && status_ < 300)
                        {
                            var objectResponse_ = await ReadResponse<System.Collections.Generic.ICollection<DeviceProfiles.DeviceProfile>>(response_, headers_).ConfigureAwait(false);
                            // A success status with a null deserialized result still throws, and
                            // the exception keeps the raw body for diagnosis.
                            if (objectResponse_.GetResult() == null)
                                throw new Api.Errors.ApiException(SplitterHolder.Invoke(15316, SplitterHolder.Current), status_, objectResponse_.GetRawBody(), headers_, null, StaticHolder101.Invoke(request_, StaticHolder101.Default));
                            return objectResponse_.GetResult();
                        }
                        else
                        {
                            // The body is read only if content exists. Otherwise null is passed
                            // into the exception.
                            var responseData_ = ResponseContentAccessor.Invoke(response_, ResponseContentAccessor.Instance) == null ? null : await ThemeHolder.Invoke(ResponseContentAccessor.Invoke(response_, ResponseContentAccessor.Instance), ThemeHolder.Current).ConfigureAwait(false);
                            throw new Api.Errors.ApiException(StaticHolder94.Invoke(response_, StaticHolder94.Temporary), status_, responseData_, headers_, null, StaticHolder101.Invoke(request_, StaticHolder101.Default));
                        }
                    }
                    finally
                    {
                        // disposeResponse_ is never cleared on any path, so the response is
                        // disposed after both the return and the throw.
                        if (disposeResponse_)
                            SlotHolder060.Invoke(response_, SlotHolder060.Slot060_14);
                    }
                }
            }
            finally
            {
                if (disposeClient_)
                    SlotHolder060.Invoke(client_, SlotHolder060.Slot060_15);
            }
        }


    }


}
