/*
 * Builds a request URL from a base prefix and whichever optional query filters have values, sends
 * it through the shared httpClient, and turns the reply into a collection of reservations or an
 * ApiException. The steps run in a fixed order: URL assembly, request setup, sending, header
 * collection, then status handling. Reading and deserializing a successful body is left to
 * ReadResponseAsync, whose result exposes GetData and GetContent. The response is released in a
 * finally block whether the method returns or throws.
 */
namespace DeviceApi
{
    #pragma warning disable 1591

    public partial class QualityCheckClient : ClientCore.IDeviceServiceClient
    {
        /// <exception cref="Api.Errors.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Bookings.Reservation>> GetQualityChecksAsync(System.Guid? qualityCheckQuery_deviceGuid, System.Guid? qualityCheckQuery_hardwareSetGuid, System.DateTimeOffset? qualityCheckQuery_startDate, System.DateTimeOffset? qualityCheckQuery_endDate, QualityCheckInterval? qualityCheckQuery_interval, int? qualityCheckQuery_pageSize, int? qualityCheckQuery_pageOffset, QualityCheckSortField? qualityCheckQuery_sortDescription_sortByField, SortDirection? qualityCheckQuery_sortDescription_sortDirection, System.Guid? qualityCheckQuery_standardGuid, QualityCheckType? qualityCheckQuery_qualityCheckType, bool? qualityCheckQuery_includeDeleted, System.Threading.CancellationToken cancellationToken)
        {
            // The builder holds the whole URL before anything is sent. Each null filter adds
            // nothing, so a call with every filter null produces only the prefix and the looked-up
            // path segment.
            var urlBuilder_ = new System.Text.StringBuilder();
            // The prefix comes from StaticHolder37 and is passed with a '/' char array through
            // StaticHolder34 when it is non-null. When it is null the prefix is empty and the URL
            // begins directly with the path segment.
            urlBuilder_.Append(StaticHolder37.qx6Q3SpN8(this, StaticHolder37.Spare) != null ? StaticHolder34.qx6Q3SpN8(StaticHolder37.qx6Q3SpN8(this, StaticHolder37.Spare), new char[] { '/' }, StaticHolder34.Instance) : "").Append(SplitterHolder.qx6Q3SpN8(15402, SplitterHolder.Current));
            // Every filter block below follows one pattern: an escaped name, a separator (key
            // 15260), the escaped formatted value, then a trailing separator (key 15266). Only the
            // name key and the way the value is formatted change between blocks.
            if (qualityCheckQuery_deviceGuid.HasValue)
            {
                // The Guid is turned into text by ParameterFormatter with the provider from
                // SingletonHolder64 before escaping. EscapeDataString then percent-encodes any
                // characters in that text that carry URL meaning.
                urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.qx6Q3SpN8(15454, SplitterHolder.Current)) + SplitterHolder.qx6Q3SpN8(15260, SplitterHolder.Current)).Append(System.Uri.EscapeDataString(ParameterFormatter.qx6Q3SpN8(this, qualityCheckQuery_deviceGuid, SingletonHolder64.qx6Q3SpN8(SingletonHolder64.Instance01), ParameterFormatter.dwb5RTFKlT))).Append(SplitterHolder.qx6Q3SpN8(15266, SplitterHolder.Current));
            }
            if (qualityCheckQuery_hardwareSetGuid.HasValue)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.qx6Q3SpN8(15514, SplitterHolder.Current)) + SplitterHolder.qx6Q3SpN8(15260, SplitterHolder.Current)).Append(System.Uri.EscapeDataString(ParameterFormatter.qx6Q3SpN8(this, qualityCheckQuery_hardwareSetGuid, SingletonHolder64.qx6Q3SpN8(SingletonHolder64.Instance01), ParameterFormatter.dwb5RTFKlT))).Append(SplitterHolder.qx6Q3SpN8(15266, SplitterHolder.Current));
            }
            if (qualityCheckQuery_startDate.HasValue)
            {
                // Dates bypass ParameterFormatter and use ToString with a looked-up format string
                // (key 15642) and the same provider. The end date below uses the identical format,
                // so both bounds serialize alike.
                urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.qx6Q3SpN8(15584, SplitterHolder.Current)) + SplitterHolder.qx6Q3SpN8(15260, SplitterHolder.Current)).Append(System.Uri.EscapeDataString(qualityCheckQuery_startDate.Value.ToString(SplitterHolder.qx6Q3SpN8(15642, SplitterHolder.Current), SingletonHolder64.qx6Q3SpN8(SingletonHolder64.Instance01)))).Append(SplitterHolder.qx6Q3SpN8(15266, SplitterHolder.Current));
            }
            if (qualityCheckQuery_endDate.HasValue)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.qx6Q3SpN8(15648, SplitterHolder.Current)) + SplitterHolder.qx6Q3SpN8(15260, SplitterHolder.Current)).Append(System.Uri.EscapeDataString(qualityCheckQuery_endDate.Value.ToString(SplitterHolder.qx6Q3SpN8(15642, SplitterHolder.Current), SingletonHolder64.qx6Q3SpN8(SingletonHolder64.Instance01)))).Append(SplitterHolder.qx6Q3SpN8(15266, SplitterHolder.Current));
            }
            if (qualityCheckQuery_interval.HasValue)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.qx6Q3SpN8(15702, SplitterHolder.Current)) + SplitterHolder.qx6Q3SpN8(15260, SplitterHolder.Current)).Append(System.Uri.EscapeDataString(ParameterFormatter.qx6Q3SpN8(this, qualityCheckQuery_interval, SingletonHolder64.qx6Q3SpN8(SingletonHolder64.Instance01), ParameterFormatter.dwb5RTFKlT))).Append(SplitterHolder.qx6Q3SpN8(15266, SplitterHolder.Current));
            }
            if (qualityCheckQuery_pageSize.HasValue)
            {
                // Page size and offset go through the same formatter as the Guids. Zero or
                // negative values are not checked here and are sent as given.
                urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.qx6Q3SpN8(15758, SplitterHolder.Current)) + SplitterHolder.qx6Q3SpN8(15260, SplitterHolder.Current)).Append(System.Uri.EscapeDataString(ParameterFormatter.qx6Q3SpN8(this, qualityCheckQuery_pageSize, SingletonHolder64.qx6Q3SpN8(SingletonHolder64.Instance01), ParameterFormatter.dwb5RTFKlT))).Append(SplitterHolder.qx6Q3SpN8(15266, SplitterHolder.Current));
            }
            if (qualityCheckQuery_pageOffset.HasValue)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.qx6Q3SpN8(15814, SplitterHolder.Current)) + SplitterHolder.qx6Q3SpN8(15260, SplitterHolder.Current)).Append(System.Uri.EscapeDataString(ParameterFormatter.qx6Q3SpN8(this, qualityCheckQuery_pageOffset, SingletonHolder64.qx6Q3SpN8(SingletonHolder64.Instance01), ParameterFormatter.dwb5RTFKlT))).Append(SplitterHolder.qx6Q3SpN8(15266, SplitterHolder.Current));
            }
            if (qualityCheckQuery_sortDescription_sortByField.HasValue)
            {
                // The two sort parameters are independent, so a field can be sent without a
                // direction and the reverse.
                urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.qx6Q3SpN8(15874, SplitterHolder.Current)) + SplitterHolder.qx6Q3SpN8(15260, SplitterHolder.Current)).Append(System.Uri.EscapeDataString(ParameterFormatter.qx6Q3SpN8(this, qualityCheckQuery_sortDescription_sortByField, SingletonHolder64.qx6Q3SpN8(SingletonHolder64.Instance01), ParameterFormatter.dwb5RTFKlT))).Append(SplitterHolder.qx6Q3SpN8(15266, SplitterHolder.Current));
            }
            if (qualityCheckQuery_sortDescription_sortDirection.HasValue)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.qx6Q3SpN8(15968, SplitterHolder.Current)) + SplitterHolder.qx6Q3SpN8(15260, SplitterHolder.Current)).Append(System.Uri.EscapeDataString(ParameterFormatter.qx6Q3SpN8(this, qualityCheckQuery_sortDescription_sortDirection, SingletonHolder64.qx6Q3SpN8(SingletonHolder64.Instance01), ParameterFormatter.dwb5RTFKlT))).Append(SplitterHolder.qx6Q3SpN8(15266, SplitterHolder.Current));
            }
            if (qualityCheckQuery_standardGuid.HasValue)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.qx6Q3SpN8(16066, SplitterHolder.Current)) + SplitterHolder.qx6Q3SpN8(15260, SplitterHolder.Current)).Append(System.Uri.EscapeDataString(ParameterFormatter.qx6Q3SpN8(this, qualityCheckQuery_standardGuid, SingletonHolder64.qx6Q3SpN8(SingletonHolder64.Instance01), ParameterFormatter.dwb5RTFKlT))).Append(SplitterHolder.qx6Q3SpN8(15266, SplitterHolder.Current));
            }
            if (qualityCheckQuery_qualityCheckType.HasValue)
            {
                urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.qx6Q3SpN8(16130, SplitterHolder.Current)) + SplitterHolder.qx6Q3SpN8(15260, SplitterHolder.Current)).Append(System.Uri.EscapeDataString(ParameterFormatter.qx6Q3SpN8(this, qualityCheckQuery_qualityCheckType, SingletonHolder64.qx6Q3SpN8(SingletonHolder64.Instance01), ParameterFormatter.dwb5RTFKlT))).Append(SplitterHolder.qx6Q3SpN8(15266, SplitterHolder.Current));
            }
            if (qualityCheckQuery_includeDeleted.HasValue)
            {
                // Null and false give different requests: null omits the key entirely, while false
                // is sent as a value.
                urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.qx6Q3SpN8(16202, SplitterHolder.Current)) + SplitterHolder.qx6Q3SpN8(15260, SplitterHolder.Current)).Append(System.Uri.EscapeDataString(ParameterFormatter.qx6Q3SpN8(this, qualityCheckQuery_includeDeleted, SingletonHolder64.qx6Q3SpN8(SingletonHolder64.Instance01), ParameterFormatter.dwb5RTFKlT))).Append(SplitterHolder.qx6Q3SpN8(15266, SplitterHolder.Current));
            }
            // Every appended pair ends with the trailing separator. After the last append, the
            // builder and its length minus one are handed to StaticHolder86, so this step has to
            // stay after all the filter blocks.
            int length_ = StaticHolder18.qx6Q3SpN8(urlBuilder_, StaticHolder18.Initial);
            StaticHolder86.qx6Q3SpN8(urlBuilder_, length_ - 1, StaticHolder86.Base);

            // client_ refers to the shared httpClient field. disposeClient_ stays false in this
            // method, so the final finally block leaves the client usable for later calls.
            var client_ = httpClient;
            var disposeClient_ = false;
            try
            {
                // The using block disposes the request message on both the return and the throw
                // paths.
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    request_.Method = new System.Net.Http.HttpMethod(SplitterHolder.qx6Q3SpN8(15306, SplitterHolder.Current));
                    request_.Headers.Accept.Add(SlotHolder080.qx6Q3SpN8(SplitterHolder.qx6Q3SpN8(2704, SplitterHolder.Current), SlotHolder080.Slot080_01));

                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute lets the Uri accept the string whether or not a prefix
                    // was put in front of the path.
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

                    // ConfigureAwait(false) resumes without the caller's synchronization context.
                    // The cancellation token is passed along with the request and the completion
                    // option.
                    var response_ = await StaticHolder82.qx6Q3SpN8(client_, request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken, StaticHolder82.Instance).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // ToDictionary throws if the source yields the same key twice. The headers
                        // come from whatever SlotHolder119 returns for the response.
                        var headers_ = System.Linq.Enumerable.ToDictionary(SlotHolder119.qx6Q3SpN8(response_, SlotHolder119.Slot119_01), h_ => h_.Key, h_ => h_.Value);
                        // Content headers are copied by indexer, so a same-named entry already in
                        // the dictionary is overwritten rather than causing an error. The copy is
                        // skipped when the content or its headers are null.
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        var status_ = (int)response_.StatusCode;
                        // Any status from 200 to 299 counts as success. For example, a 204 reply
                        // still goes through ReadResponseAsync, and if that yields null data an
                        // ApiException carrying status 204 is thrown instead of returning null.
                        if (status_ >= 200 && status_ < 300)
                        {
                            var objectResponse_ = await ReadResponseAsync<System.Collections.Generic.ICollection<Bookings.Reservation>>(response_, headers_).ConfigureAwait(false);
                            if (objectResponse_.GetData() == null)
                                throw new Api.Errors.ApiException(SplitterHolder.qx6Q3SpN8(15316, SplitterHolder.Current), status_, objectResponse_.GetContent(), headers_, null, StaticHolder101.qx6Q3SpN8(request_, StaticHolder101.Default));
                            return objectResponse_.GetData();
                        }
                        else
                        {
                            // For any other status the body is read as a string when content
                            // exists, and is null otherwise. The exception carries the status,
                            // that body, the merged headers, and a value that StaticHolder101
                            // derives from the request.
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Api.Errors.ApiException(StaticHolder94.qx6Q3SpN8(response_, StaticHolder94.Temporary), status_, responseData_, headers_, null, StaticHolder101.qx6Q3SpN8(request_, StaticHolder101.Default));
                        }
                    }
                    finally
                    {
                        // This runs after ReadResponseAsync has finished with the response, on
                        // both the success and the exception paths, so the response is released
                        // only once it is no longer needed.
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

    #pragma warning restore 1591
}
