/*
 * Sends a query for device project records to a service and returns the parsed collection. The
 * method builds the URL in a StringBuilder from the client's base address, a fixed path piece and
 * up to three optional query pairs, then sends one HTTP request through the httpClient field.
 * Response headers and content headers are merged into one dictionary, which is passed to every
 * ApiException thrown after the response arrives. A status from 200 to 299 yields the collection
 * produced by ReadResponseAsync. Any other status throws ApiException, and so does a success whose
 * data is null.
 */
using System;

namespace DeviceApi
{
    public partial class QualityCheckClient : ClientCore.IDeviceServiceClient
    {
        /// <exception cref="Api.Errors.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<DeviceModels.DeviceInfo2>>
            GetDeviceProjectsAsync(System.Nullable<bool> includeDeleted, System.Nullable<bool> includeInactive,
                string deviceTypeFilter, System.Threading.CancellationToken cancellationToken)
        {
            var urlBuilder = new System.Text.StringBuilder();
            // A non-null base address is passed through a helper together with a '/' character
            // array before the fixed path piece is appended. A null base adds an empty string, so
            // the URL then starts with the path piece alone.
            BuilderAppender.qx6Q3SpN8(BuilderAppender.qx6Q3SpN8(urlBuilder,
                    StaticHolder37.qx6Q3SpN8(this, StaticHolder37.Spare) != null
                        ? StaticHolder34.qx6Q3SpN8(StaticHolder37.qx6Q3SpN8(this, StaticHolder37.Spare),
                            new[] {'/'}, StaticHolder34.Instance)
                        : "", BuilderAppender.o7XxMI5juM),
                SplitterHolder.qx6Q3SpN8(17322, SplitterHolder.Current), BuilderAppender.o7XxMI5juM);

            // Each optional argument adds one query pair, and only when it is non-null, so a null
            // argument leaves no trace in the URL. All three pairs are built the same way: the key
            // goes through PhaseKeys, then a shared fixed string is appended. The value is
            // formatted by ParameterFormatter, goes through PhaseKeys, and is followed by a second
            // shared fixed string.
            if (deviceTypeFilter != null)
            {
                BuilderAppender.qx6Q3SpN8(BuilderAppender.qx6Q3SpN8(BuilderAppender.qx6Q3SpN8(urlBuilder,
                            StringAppender.qx6Q3SpN8(
                                PhaseKeys.qx6Q3SpN8(SplitterHolder.qx6Q3SpN8(17342, SplitterHolder.Current),
                                    PhaseKeys.Middle),
                                SplitterHolder.qx6Q3SpN8(15260, SplitterHolder.Current), StringAppender.IxnrG17kFv),
                            BuilderAppender.o7XxMI5juM),
                        PhaseKeys.qx6Q3SpN8(ParameterFormatter.qx6Q3SpN8(this, deviceTypeFilter,
                                SingletonHolder64.qx6Q3SpN8(SingletonHolder64.Instance01), ParameterFormatter.dwb5RTFKlT),
                            PhaseKeys.Middle), BuilderAppender.o7XxMI5juM),
                    SplitterHolder.qx6Q3SpN8(15266, SplitterHolder.Current), BuilderAppender.o7XxMI5juM);
            }

            // Only whether a value is present decides inclusion, so false is sent just as true is.
            // Callers pass null to leave the flag out of the query.
            if (includeDeleted != null)
            {
                BuilderAppender.qx6Q3SpN8(BuilderAppender.qx6Q3SpN8(BuilderAppender.qx6Q3SpN8(urlBuilder,
                            StringAppender.qx6Q3SpN8(
                                PhaseKeys.qx6Q3SpN8(SplitterHolder.qx6Q3SpN8(15228, SplitterHolder.Current),
                                    PhaseKeys.Middle),
                                SplitterHolder.qx6Q3SpN8(15260, SplitterHolder.Current), StringAppender.IxnrG17kFv),
                            BuilderAppender.o7XxMI5juM),
                        PhaseKeys.qx6Q3SpN8(ParameterFormatter.qx6Q3SpN8(this, includeDeleted,
                                SingletonHolder64.qx6Q3SpN8(SingletonHolder64.Instance01), ParameterFormatter.dwb5RTFKlT),
                            PhaseKeys.Middle), BuilderAppender.o7XxMI5juM),
                    SplitterHolder.qx6Q3SpN8(15266, SplitterHolder.Current), BuilderAppender.o7XxMI5juM);
            }

            // Same rule as the other flag: null omits the pair, while true or false is formatted
            // and appended.
            if (includeInactive != null)
            {
                BuilderAppender.qx6Q3SpN8(BuilderAppender.qx6Q3SpN8(BuilderAppender.qx6Q3SpN8(urlBuilder,
                            StringAppender.qx6Q3SpN8(
                                PhaseKeys.qx6Q3SpN8(SplitterHolder.qx6Q3SpN8(15272, SplitterHolder.Current),
                                    PhaseKeys.Middle),
                                SplitterHolder.qx6Q3SpN8(15260, SplitterHolder.Current), StringAppender.IxnrG17kFv),
                            BuilderAppender.o7XxMI5juM),
                        PhaseKeys.qx6Q3SpN8(ParameterFormatter.qx6Q3SpN8(this, includeInactive,
                                SingletonHolder64.qx6Q3SpN8(SingletonHolder64.Instance01), ParameterFormatter.dwb5RTFKlT),
                            PhaseKeys.Middle), BuilderAppender.o7XxMI5juM),
                    SplitterHolder.qx6Q3SpN8(15266, SplitterHolder.Current), BuilderAppender.o7XxMI5juM);
            }

            // Shortens the builder to its current length minus one. This drops the last character
            // left by the final append above, whichever branch made it.
            var length = StaticHolder18.qx6Q3SpN8(urlBuilder, StaticHolder18.Initial);
            StaticHolder86.qx6Q3SpN8(urlBuilder, length - 1, StaticHolder86.Base);

            // disposeClient stays false, so the outer finally does nothing and the client remains
            // usable by later calls.
            var client = httpClient;
            var disposeClient = false;
            try
            {
                var request = new System.Net.Http.HttpRequestMessage();
                try
                {
                    // The HTTP method is built from a fixed string passed to the HttpMethod
                    // constructor.
                    RouteHolder.qx6Q3SpN8(request,
                        new System.Net.Http.HttpMethod(SplitterHolder.qx6Q3SpN8(15306, SplitterHolder.Current)),
                        RouteHolder.Current);
                    SlotHolder056.qx6Q3SpN8(StaticHolder81.qx6Q3SpN8(request, StaticHolder81.Instance), SlotHolder056.Slot056_01).Add(SlotHolder080.qx6Q3SpN8(SplitterHolder.qx6Q3SpN8(2704, SplitterHolder.Current), SlotHolder080.Slot080_01));

                    var url = StaticHolder94.qx6Q3SpN8(urlBuilder, StaticHolder94.Active);
                    // RelativeOrAbsolute lets the Uri accept the string even when no base address
                    // was prepended and the URL is relative.
                    StatusHolder.qx6Q3SpN8(request, new System.Uri(url, System.UriKind.RelativeOrAbsolute),
                        StatusHolder.Failed);

                    // ResponseHeadersRead makes the call return as soon as headers arrive and
                    // leaves the body unread. The body is consumed later, by ReadResponseAsync or
                    // by the error branch, so the response must stay undisposed until the inner
                    // finally runs.
                    var response = await
                        StaticHolder82.qx6Q3SpN8(client, request,
                                System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken,
                                StaticHolder82.Instance)
                            .ConfigureAwait(false);
                    var responseReceived = true;
                    try
                    {
                        // Response headers are copied first. Content headers are then written with
                        // the indexer, so a key present in both ends up holding the content value
                        // rather than causing a duplicate-key error.
                        var headers = System.Linq.Enumerable.ToDictionary(
                            SlotHolder119.qx6Q3SpN8(response, SlotHolder119.Slot119_01),
                            header => header.Key, header => header.Value);
                        if (ResponseContentAccessor.qx6Q3SpN8(response, ResponseContentAccessor.hUqwitGyTU) != null &&
                            SingletonHolder63.qx6Q3SpN8(
                                ResponseContentAccessor.qx6Q3SpN8(response, ResponseContentAccessor.hUqwitGyTU),
                                SingletonHolder63.Instance01) != null)
                        {
                            // The content headers are walked with an explicit enumerator. The
                            // finally below disposes it even when an exception ends the loop
                            // early.
                            var headerEnumerator = SlotHolder040.qx6Q3SpN8(
                                SingletonHolder63.qx6Q3SpN8(
                                    ResponseContentAccessor.qx6Q3SpN8(response, ResponseContentAccessor.hUqwitGyTU),
                                    SingletonHolder63.Instance01),
                                SlotHolder040.Slot040_01);
                            try
                            {
                                while (EnumeratorAdvancer.qx6Q3SpN8(headerEnumerator, EnumeratorAdvancer.CPKqIAeVbW))
                                {
                                    var item = headerEnumerator.Current;
                                    headers[item.Key] = item.Value;
                                }
                            }
                            finally
                            {
                                if (headerEnumerator != null)
                                    SlotHolder060.qx6Q3SpN8(headerEnumerator, SlotHolder060.Slot060_01);
                            }
                        }

                        // The status is cast to int for a range check. For example, 204 passes and
                        // goes on to deserialization, while 304 or 404 falls to the error branch.
                        var status = (int) tureudwerPLAHRVJ1je.qx6Q3SpN8(response, tureudwerPLAHRVJ1je.Instance01);
                        if (status >= 200 && status < 300)
                        {
                            var objectResponse = await
                                ReadResponseAsync<System.Collections.Generic.ICollection<DeviceModels.DeviceInfo2>>(
                                    response, headers).ConfigureAwait(false);
                            // A success status whose parsed data is null is still treated as an
                            // error. The exception carries the status, the raw content kept by
                            // objectResponse, and the merged headers.
                            if (objectResponse.GetData() == null)
                            {
                                throw new Api.Errors.ApiException(
                                    SplitterHolder.qx6Q3SpN8(15316, SplitterHolder.Current), status,
                                    objectResponse.GetContent(), headers, null,
                                    StaticHolder101.qx6Q3SpN8(request, StaticHolder101.Default));
                            }

                            return objectResponse.GetData();
                        }
                        else
                        {
                            // responseData stays null when the response has no content object, and
                            // the exception then receives null as the body.
                            string responseData = null;
                            if (ResponseContentAccessor.qx6Q3SpN8(response, ResponseContentAccessor.hUqwitGyTU) != null)
                            {
                                responseData = await ThemeHolder.qx6Q3SpN8(
                                        ResponseContentAccessor.qx6Q3SpN8(response, ResponseContentAccessor.hUqwitGyTU),
                                        ThemeHolder.Current)
                                    .ConfigureAwait(false);
                            }

                            // The error message comes from the response itself; the numeric
                            // status, body text and headers are passed alongside it for the caller
                            // to inspect.
                            throw new Api.Errors.ApiException(
                                StaticHolder94.qx6Q3SpN8(response, StaticHolder94.Temporary), status, responseData,
                                headers, null, StaticHolder101.qx6Q3SpN8(request, StaticHolder101.Default));
                        }
                    }
                    finally
                    {
                        // Disposing the response here releases its body stream after the result is
                        // returned or an exception propagates.
                        if (responseReceived)
                            SlotHolder060.qx6Q3SpN8(response, SlotHolder060.Slot060_14);
                    }
                }
                finally
                {
                    // The request is disposed last, after the response, whether the call returned
                    // data or threw.
                    if (request != null)
                        SlotHolder060.qx6Q3SpN8(request, SlotHolder060.Slot060_01);
                }
            }
            finally
            {
                if (disposeClient)
                    SlotHolder060.qx6Q3SpN8(client, SlotHolder060.Slot060_15);
            }
        }
    }
}
