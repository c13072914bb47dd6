/*
 * Fetches the device profiles for one serial number over HTTP. The method builds a request URL in
 * a StringBuilder, sends the request through the shared httpClient field, and gathers the response
 * and content headers into one dictionary. On a 2xx status it returns the deserialized collection;
 * otherwise it throws ApiException with the status, body and headers. The request and the response
 * are both disposed before the method leaves, whatever path it takes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace DeviceApi
{
    public partial class QualityCheckClient : ClientCore.IDeviceServiceClient
    {
        /// <exception cref="Api.Errors.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<DeviceProfiles.DeviceProfile>> GetByMachineIdAsync(string serialNumber, System.Threading.CancellationToken cancellationToken)
        {
            // A null serial number is rejected before any URL or request is built, so no network
            // call happens.
            if (serialNumber == null)
                throw new System.ArgumentNullException((SplitterHolder.qx6Q3SpN8(17722, SplitterHolder.Current)));

            // The URL text is built first and only becomes a Uri after the request exists. It may
            // end up relative, which is why RelativeOrAbsolute is used below.
            var url_ = new System.Text.StringBuilder();
            // When the base value read from this instance is null, an empty string takes its
            // place, so the URL then starts with the next appended segment alone.
            BuilderAppender.qx6Q3SpN8(BuilderAppender.qx6Q3SpN8(url_, StaticHolder37.qx6Q3SpN8(this, StaticHolder37.Spare) != null ? StaticHolder34.qx6Q3SpN8(StaticHolder37.qx6Q3SpN8(this, StaticHolder37.Spare), new char[] { '/' }, StaticHolder34.Instance) : "", BuilderAppender.o7XxMI5juM), SplitterHolder.qx6Q3SpN8(17750, SplitterHolder.Current), BuilderAppender.o7XxMI5juM);
            // The serial number goes through a formatting call on this client before it is
            // appended, instead of being appended as it stands.
            SingletonHolder19.qx6Q3SpN8(url_, SplitterHolder.qx6Q3SpN8(17834, SplitterHolder.Current), PhaseKeys.qx6Q3SpN8(ParameterFormatter.qx6Q3SpN8(this, serialNumber, SingletonHolder64.qx6Q3SpN8(SingletonHolder64.Instance01), ParameterFormatter.dwb5RTFKlT), PhaseKeys.Middle), SingletonHolder19.Instance01);

            var client_ = httpClient;
            using (var request_ = new System.Net.Http.HttpRequestMessage())
            {
                RouteHolder.qx6Q3SpN8(request_, new System.Net.Http.HttpMethod(SplitterHolder.qx6Q3SpN8(15306, SplitterHolder.Current)), RouteHolder.Current);
                SlotHolder056.qx6Q3SpN8(StaticHolder81.qx6Q3SpN8(request_, StaticHolder81.Instance), SlotHolder056.Slot056_01).Add(SlotHolder080.qx6Q3SpN8(SplitterHolder.qx6Q3SpN8(2704, SplitterHolder.Current), SlotHolder080.Slot080_01));

                StatusHolder.qx6Q3SpN8(request_, new System.Uri(url_.ToString(), System.UriKind.RelativeOrAbsolute), StatusHolder.Failed);
                // With ResponseHeadersRead the call returns once the headers arrive and the body
                // is still unread. The response must therefore stay undisposed until
                // ReadResponseAsync or the error branch has read it.
                var response_ = await StaticHolder82.qx6Q3SpN8(client_, request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken, StaticHolder82.Instance).ConfigureAwait(false);
                var disposeResponse_ = true;
                try
                {
                    #pragma warning disable 219
                    // Response headers fill the dictionary first. Content headers are then merged
                    // in through the indexer, so a key present in both keeps the content header's
                    // value.
                    var headers_ = SlotHolder119.qx6Q3SpN8(response_, SlotHolder119.Slot119_01).ToDictionary(h_ => h_.Key, h_ => h_.Value);
                    #pragma warning restore 219
                    // Both the content and its header collection are checked for null, so a
                    // response without content skips the merge.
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

                    var status_ = (int)tureudwerPLAHRVJ1je.qx6Q3SpN8(response_, tureudwerPLAHRVJ1je.Instance01);
                    // Any status from 200 through 299 counts as success; for example, 204 takes
                    // this branch, while 300 goes to the error branch.
                    if (status_ >= 200 && status_ < 300)
                    {
                        var objectResponse_ = await ReadResponseAsync<System.Collections.Generic.ICollection<DeviceProfiles.DeviceProfile>>(response_, headers_).ConfigureAwait(false);
                        // A success status that yields no deserialized data is still raised as an
                        // error, carrying the raw content and the headers.
                        if (objectResponse_.GetData() == null)
                        {
                            throw new Api.Errors.ApiException(SplitterHolder.qx6Q3SpN8(15316, SplitterHolder.Current), status_, objectResponse_.GetContent(), headers_, null, StaticHolder101.qx6Q3SpN8(request_, StaticHolder101.Default));
                        }

                        return objectResponse_.GetData();
                    }
                    else
                    {
                        // When there is no content, the exception carries a null body instead of
                        // reading one.
                        var responseData_ = ResponseContentAccessor.qx6Q3SpN8(response_, ResponseContentAccessor.hUqwitGyTU) == null ? null : await ThemeHolder.qx6Q3SpN8(ResponseContentAccessor.qx6Q3SpN8(response_, ResponseContentAccessor.hUqwitGyTU), ThemeHolder.Current).ConfigureAwait(false);
                        throw new Api.Errors.ApiException(StaticHolder94.qx6Q3SpN8(response_, StaticHolder94.Temporary), status_, responseData_, headers_, null, StaticHolder101.qx6Q3SpN8(request_, StaticHolder101.Default));

                    }
                }
                finally
                {
                    // Disposing here covers the normal return, both throws and any failure while
                    // reading the body.
                    if (disposeResponse_)
                        SlotHolder060.qx6Q3SpN8(response_, SlotHolder060.Slot060_14);
                }
            }
        }
    }
}
