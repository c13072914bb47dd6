/*
 * Sends one HTTP request for a quality-check query and returns the reservations the server sends
 * back. Each optional argument that is set adds one escaped name/value pair to the URL, and unset
 * arguments are left out entirely. The request goes through the instance's shared httpClient. A
 * 2xx response is parsed with ReadResponse, and any other status becomes an
 * Api.Errors.ApiException that carries the status code, body, headers and request URI. All fixed
 * strings, such as the path, parameter names, separators, HTTP method and media type, come from
 * SplitterHolder.Current by numeric index.
 */
#pragma warning disable 108
#pragma warning disable 114
#pragma warning disable 472
#pragma warning disable 612
#pragma warning disable 1573
#pragma warning disable 1591
#pragma warning disable 1692
#pragma warning disable 8073
#pragma warning disable 3016
#pragma warning disable 8603

public partial class ApiClient3 : ClientCore.IDeviceServiceClient
{
    /// <summary>QualityCheckQueryAsync</summary>
    /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
    /// <exception cref="Api.Errors.ApiException">A server side error occurred.</exception>
    public async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Bookings.Reservation>> QualityCheckQueryAsync(
        System.Guid? qualityCheckQuery_deviceGuid,
        System.Guid? qualityCheckQuery_hardwareSetGuid,
        System.DateTimeOffset? qualityCheckQuery_startDate,
        System.DateTimeOffset? qualityCheckQuery_endDate,
        QualityCheckInterval? qualityCheckQuery_interval,
        int? qualityCheckQuery_pageSize,
        int? qualityCheckQuery_pageOffset,
        QualityCheckSortField? qualityCheckQuery_sortDescription_sortByField,
        SortDirection? qualityCheckQuery_sortDescription_sortDirection,
        System.Guid? qualityCheckQuery_standardGuid,
        QualityCheckType? qualityCheckQuery_qualityCheckType,
        bool? qualityCheckQuery_includeDeleted,
        System.Threading.CancellationToken cancellationToken = default)
    {
        var urlBuilder_ = new System.Text.StringBuilder();
        urlBuilder_.Append(BaseUrl != null ? BaseUrl.TrimEnd('/') : "").Append(SplitterHolder.Current(15402));
        // Every parameter block has the same shape: escaped name, the separator at index 15260,
        // the escaped value, then the trailer at index 15266. The blocks run in a fixed order, so
        // the parameter order in the URL depends only on which arguments are non-null.
        if (qualityCheckQuery_deviceGuid != null)
        {
            urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.Current(15454)) + SplitterHolder.Current(15260))
                .Append(System.Uri.EscapeDataString(ConvertToString(qualityCheckQuery_deviceGuid, System.Globalization.CultureInfo.InvariantCulture)))
                .Append(SplitterHolder.Current(15266));
        }

        if (qualityCheckQuery_hardwareSetGuid != null)
        {
            urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.Current(15514)) + SplitterHolder.Current(15260))
                .Append(System.Uri.EscapeDataString(ConvertToString(qualityCheckQuery_hardwareSetGuid, System.Globalization.CultureInfo.InvariantCulture)))
                .Append(SplitterHolder.Current(15266));
        }

        // Both dates are formatted with the same format string (index 15642) under the invariant
        // culture. This keeps the text the same whatever the current thread culture is, and
        // escaping then protects characters such as the '+' in an offset.
        if (qualityCheckQuery_startDate != null)
        {
            urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.Current(15584)) + SplitterHolder.Current(15260))
                .Append(System.Uri.EscapeDataString(qualityCheckQuery_startDate.Value.ToString(SplitterHolder.Current(15642), System.Globalization.CultureInfo.InvariantCulture)))
                .Append(SplitterHolder.Current(15266));
        }

        if (qualityCheckQuery_endDate != null)
        {
            urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.Current(15648)) + SplitterHolder.Current(15260))
                .Append(System.Uri.EscapeDataString(qualityCheckQuery_endDate.Value.ToString(SplitterHolder.Current(15642), System.Globalization.CultureInfo.InvariantCulture)))
                .Append(SplitterHolder.Current(15266));
        }

        if (qualityCheckQuery_interval != null)
        {
            urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.Current(15702)) + SplitterHolder.Current(15260))
                .Append(System.Uri.EscapeDataString(ConvertToString(qualityCheckQuery_interval, System.Globalization.CultureInfo.InvariantCulture)))
                .Append(SplitterHolder.Current(15266));
        }

        // Paging values are passed through unchanged, with no range check. A zero or negative size
        // or offset reaches the server as given.
        if (qualityCheckQuery_pageSize != null)
        {
            urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.Current(15758)) + SplitterHolder.Current(15260))
                .Append(System.Uri.EscapeDataString(ConvertToString(qualityCheckQuery_pageSize, System.Globalization.CultureInfo.InvariantCulture)))
                .Append(SplitterHolder.Current(15266));
        }

        if (qualityCheckQuery_pageOffset != null)
        {
            urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.Current(15814)) + SplitterHolder.Current(15260))
                .Append(System.Uri.EscapeDataString(ConvertToString(qualityCheckQuery_pageOffset, System.Globalization.CultureInfo.InvariantCulture)))
                .Append(SplitterHolder.Current(15266));
        }

        if (qualityCheckQuery_sortDescription_sortByField != null)
        {
            urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.Current(15874)) + SplitterHolder.Current(15260))
                .Append(System.Uri.EscapeDataString(ConvertToString(qualityCheckQuery_sortDescription_sortByField, System.Globalization.CultureInfo.InvariantCulture)))
                .Append(SplitterHolder.Current(15266));
        }

        if (qualityCheckQuery_sortDescription_sortDirection != null)
        {
            urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.Current(15968)) + SplitterHolder.Current(15260))
                .Append(System.Uri.EscapeDataString(ConvertToString(qualityCheckQuery_sortDescription_sortDirection, System.Globalization.CultureInfo.InvariantCulture)))
                .Append(SplitterHolder.Current(15266));
        }

        if (qualityCheckQuery_standardGuid != null)
        {
            urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.Current(16066)) + SplitterHolder.Current(15260))
                .Append(System.Uri.EscapeDataString(ConvertToString(qualityCheckQuery_standardGuid, System.Globalization.CultureInfo.InvariantCulture)))
                .Append(SplitterHolder.Current(15266));
        }

        if (qualityCheckQuery_qualityCheckType != null)
        {
            urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.Current(16130)) + SplitterHolder.Current(15260))
                .Append(System.Uri.EscapeDataString(ConvertToString(qualityCheckQuery_qualityCheckType, System.Globalization.CultureInfo.InvariantCulture)))
                .Append(SplitterHolder.Current(15266));
        }

        // A nullable bool lets callers omit the flag completely. Passing false still sends the
        // parameter; only null leaves it out.
        if (qualityCheckQuery_includeDeleted != null)
        {
            urlBuilder_.Append(System.Uri.EscapeDataString(SplitterHolder.Current(16202)) + SplitterHolder.Current(15260))
                .Append(System.Uri.EscapeDataString(ConvertToString(qualityCheckQuery_includeDeleted, System.Globalization.CultureInfo.InvariantCulture)))
                .Append(SplitterHolder.Current(15266));
        }

        // This drops exactly one character from the end whether or not any parameter block was
        // appended. With every argument null, the last character of the route text is the one
        // removed.
        urlBuilder_.Length--;

        // The client is the shared instance field. disposeClient_ stays false, so the finally
        // block at the end leaves it open for later calls.
        var client_ = (System.Net.Http.HttpClient)httpClient;
        var disposeClient_ = false;
        try
        {
            using (var request_ = new System.Net.Http.HttpRequestMessage())
            {
                request_.Method = new System.Net.Http.HttpMethod(SplitterHolder.Current(15306));
                // The Accept header takes one media type parsed from a SplitterHolder string.
                // Parse throws if that string is not a valid media type.
                request_.Headers.Accept.Add(
                    System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse(SplitterHolder.Current(2704)));

                var url_ = urlBuilder_.ToString();
                request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

                // ResponseHeadersRead makes SendAsync return as soon as the headers arrive, while
                // the body is still unread. This is why the response has to be disposed in the
                // finally block below to release the connection. The cancellation token covers
                // only this send; the body reads that follow are not passed the token.
                var response_ = await client_.SendAsync(
                    request_,
                    System.Net.Http.HttpCompletionOption.ResponseHeadersRead,
                    cancellationToken).ConfigureAwait(false);
                var disposeResponse_ = true;
                try
                {
                    // Response headers and content headers are merged into one dictionary for
                    // ReadResponse and for exceptions. A content header whose key matches a
                    // response header overwrites it.
                    var headers_ = System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                    if (response_.Content != null && response_.Content.Headers != null)
                    {
                        foreach (var item_ in response_.Content.Headers)
                            headers_[item_.Key] = item_.Value;
                    }

                    var status_ = (int)response_.StatusCode;
                    if (status_ >= 200 && status_ < 300)
                    {
                        var objectResponse_ = await ReadResponse<System.Collections.Generic.ICollection<Bookings.Reservation>>(response_, headers_).ConfigureAwait(false);
                        // A success status is not enough on its own; a body that deserializes to
                        // null is also turned into an ApiException. That exception carries the raw
                        // body text so the caller can inspect it.
                        if (objectResponse_.GetResult() == null)
                        {
                            throw new Api.Errors.ApiException(
                                SplitterHolder.Current(15316),
                                status_,
                                objectResponse_.GetRawBody(),
                                headers_,
                                null,
                                request_.RequestUri);
                        }
                        return objectResponse_.GetResult();
                    }
                    else
                    {
                        // For errors the body is read as plain text rather than deserialized. When
                        // Content is null the exception gets a null body.
                        var responseData_ = response_.Content == null
                            ? null
                            : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        // The message is response_.ToString(), which for HttpResponseMessage
                        // includes the status line and headers. The status code and body travel in
                        // separate arguments.
                        throw new Api.Errors.ApiException(
                            response_.ToString(),
                            status_,
                            responseData_,
                            headers_,
                            null,
                            request_.RequestUri);
                    }
                }
                finally
                {
                    if (disposeResponse_)
                        response_.Dispose();
                }
            }
        }
        finally
        {
            if (disposeClient_)
                client_.Dispose();
        }
    }
}
#pragma warning restore 1591
