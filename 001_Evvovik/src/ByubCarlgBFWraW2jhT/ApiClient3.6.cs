namespace ByubCarlgBFWraW2jhT
{
    using System = global::System;

    public partial class ApiClient3 : ClientCore.IDeviceServiceClient
    {
        /// <returns>Success</returns>
        /// <exception cref="Api.Errors.ApiException">A server side error occurred.</exception>
        public async System.Threading.Tasks.Task<Api.Models.DeviceRecord> UnprovisionHardwareSetAsync(string hardwareSetUid, System.Threading.CancellationToken cancellationToken)
        {
            // A null uid is rejected here, before any URL is built or any request is sent.
            if (hardwareSetUid == null)
                throw new System.ArgumentNullException(SplitterHolder.qx6Q3SpN8(18516, SplitterHolder.Current));
            
            System.Text.StringBuilder urlBuilder_ = new System.Text.StringBuilder();
            // When the instance property read here is non-null, it is passed through a helper
            // together with a '/' character array before it is appended. When it is null, an empty
            // string is appended instead. A second fixed segment follows it.
            BuilderAppender.qx6Q3SpN8(BuilderAppender.qx6Q3SpN8(urlBuilder_, PropertyAccessor.qx6Q3SpN8(this, PropertyAccessor.BJW7M45uaK) != null ? StaticHolder34.qx6Q3SpN8(PropertyAccessor.qx6Q3SpN8(this, PropertyAccessor.BJW7M45uaK), new char[]{'/'}, StaticHolder34.Instance) : "", BuilderAppender.o7XxMI5juM), SplitterHolder.qx6Q3SpN8(20614, SplitterHolder.Current), BuilderAppender.o7XxMI5juM);
            // The uid is passed through ParameterFormatter and PhaseKeys and then placed into the
            // builder, so the final URL carries the caller's hardware set id.
            SingletonHolder19.qx6Q3SpN8(urlBuilder_, SplitterHolder.qx6Q3SpN8(18618, SplitterHolder.Current), PhaseKeys.qx6Q3SpN8(ParameterFormatter.qx6Q3SpN8(this, hardwareSetUid, SingletonHolder64.qx6Q3SpN8(SingletonHolder64.Instance01), ParameterFormatter.yGO7eVoxqq), PhaseKeys.Middle), SingletonHolder19.Instance01);
            
            var client_ = httpClient;
            // The client belongs to the instance and this flag stays false, so the outer finally
            // leaves it open for later calls.
            var disposeClient_ = false;
            try
            {
                var request_ = new System.Net.Http.HttpRequestMessage();
                try
                {
                    RouteHolder.qx6Q3SpN8(request_, new System.Net.Http.HttpMethod(SplitterHolder.qx6Q3SpN8(15306, SplitterHolder.Current)), RouteHolder.Current);
                    SlotHolder056.qx6Q3SpN8(StaticHolder81.qx6Q3SpN8(request_, StaticHolder81.Instance), SlotHolder056.Slot056_01).Add(SlotHolder080.qx6Q3SpN8(SplitterHolder.qx6Q3SpN8(2704, SplitterHolder.Current), SlotHolder080.Slot080_01));
                    
                    // The URL text is read from the builder only after every segment has been
                    // added.
                    var url_ = StaticHolder94.qx6Q3SpN8(urlBuilder_, StaticHolder94.Active);
                    // RelativeOrAbsolute lets the Uri be built even when no base prefix was
                    // appended. A relative Uri then depends on the client's base address.
                    StatusHolder.qx6Q3SpN8(request_, new System.Uri(url_, System.UriKind.RelativeOrAbsolute), StatusHolder.Failed);
                    
                    // ResponseHeadersRead returns as soon as the headers arrive, so the body stays
                    // unread until it is consumed below. This is why the response must be disposed
                    // in the finally block.
                    var response_ = await StaticHolder82.qx6Q3SpN8(client_, request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken, StaticHolder82.Instance).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        var headers_ = System.Linq.Enumerable.ToDictionary(SlotHolder119.qx6Q3SpN8(response_, SlotHolder119.Slot119_01), q => q.Key, q => q.Value);
                        // Content headers are merged only when both the content and its header
                        // collection exist. Keys that are already present are overwritten by the
                        // content's values.
                        if (ResponseContentAccessor.qx6Q3SpN8(response_, ResponseContentAccessor.hUqwitGyTU) != null && SingletonHolder63.qx6Q3SpN8(ResponseContentAccessor.qx6Q3SpN8(response_, ResponseContentAccessor.hUqwitGyTU), SingletonHolder63.Instance01) != null)
                        {
                            foreach (var item_ in SingletonHolder63.qx6Q3SpN8(ResponseContentAccessor.qx6Q3SpN8(response_, ResponseContentAccessor.hUqwitGyTU), SingletonHolder63.Instance01))
                                headers_[item_.Key] = item_.Value;
                        }
                        
                        var status_ = (int)tureudwerPLAHRVJ1je.qx6Q3SpN8(response_, tureudwerPLAHRVJ1je.Instance01);
                        // Any status from 200 to 299 counts as success. Every other status falls
                        // through to the error branch.
                        if (status_ >= 200 && status_ < 300)
                        {
                            // 204 carries no body, so null is returned without reading the
                            // content.
                            if (status_ == 204)
                                return null;
                            
                            var objectResponse_ = await ReadResponse<Api.Models.DeviceRecord>(response_, headers_).ConfigureAwait(false);
                            // A success status with a body that gives a null result is still an
                            // error. The raw body is attached to the exception for diagnosis.
                            if (objectResponse_.GetResult() == null)
                                throw new Api.Errors.ApiException(SplitterHolder.qx6Q3SpN8(15316, SplitterHolder.Current), status_, objectResponse_.GetRawBody(), headers_, null, StaticHolder101.qx6Q3SpN8(request_, StaticHolder101.Default));
                            return objectResponse_.GetResult();
                        }
                        else
                        {
                            // For a failing status, the body is read only if content exists.
                            // Otherwise null is passed to the exception with the status and
                            // headers.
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
                finally
                {
                    // The request is disposed on every path, including thrown exceptions and the
                    // early null return.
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
