/*
 * Routes every request sent through the client into its own virtual OnSendAsync, so a subclass can
 * intercept requests before they reach the real handler. The private constructor hands a
 * ForwardingHandler to the base HttpClient, points that handler's send delegate back at
 * OnSendAsync, and then walks the handler chain to find the HttpClientHandler. When a request is
 * sent, it goes from the base client to ForwardingHandler.SendAsync, then to OnSendAsync and
 * DoSendAsync, and finally through SendAsyncInternal to the inner handler.
 */
using System.Net.Http;
using System.ComponentModel;

namespace ClientWrappers
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class WrappedHttpClient : HttpClient
    {
        private delegate System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage> SendDelegate(System.Net.Http.HttpRequestMessage e, System.Threading.CancellationToken i);

        private readonly object _httpMessageHandler;
        private readonly System.Net.Http.HttpClientHandler? _httpClientHandler;

        protected System.Net.Http.HttpClientHandler? GetClientHandler()
        {
            return _httpClientHandler;
        }

        private WrappedHttpClient(ForwardingHandler e) : base((HttpMessageHandler)e)
        {
            this._httpMessageHandler = e;
            // The delegate must be set before any request is sent, because
            // ForwardingHandler.SendAsync invokes it with no fallback.
            e.SetSendDelegate(new SendDelegate(OnSendAsync));
            // Throws from the constructor if the chain does not end in an HttpClientHandler.
            this._httpClientHandler = this.GetInnerHttpClientHandler(e);
        }
        /// <summary>
        /// A subclass can override this to inspect or replace a request; the default passes it
        /// straight to DoSendAsync.
        /// </summary>
        protected virtual System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage> OnSendAsync(System.Net.Http.HttpRequestMessage e, System.Threading.CancellationToken i)
        {
            return this.DoSendAsync(e, i);
        }
        protected virtual System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage> DoSendAsync(System.Net.Http.HttpRequestMessage e, System.Threading.CancellationToken i)
        {
            // Calling the handler's public SendAsync here would loop back into OnSendAsync, so
            // this goes through SendAsyncInternal to the inner handler.
            return ((ForwardingHandler)this._httpMessageHandler).SendAsyncInternal(e, i);
        }

        /// <summary>
        /// Follows InnerHandler through nested DelegatingHandlers; for a chain Forwarding →
        /// DelegatingHandler → HttpClientHandler, it returns the last one.
        /// </summary>
        private HttpClientHandler GetInnerHttpClientHandler(HttpMessageHandler e)
        {
            DelegatingHandler? t = e as DelegatingHandler;
            if (t != null)
            {
                return this.GetInnerHttpClientHandler(t.InnerHandler);
            }
            System.Net.Http.HttpClientHandler? r = e as HttpClientHandler;
            if (r != null)
            {
                return r;
            }
            throw new System.InvalidOperationException("The inner handler must be defined (" + e.GetType().ToString() + "). " + "This Exception can be avoided by typing explicit the derived HttpClientHandler! " + "See Microsoft bug report: https://github.com/dotnet/project-system/issues/5277.");
        }

        private sealed class ForwardingHandler : System.Net.Http.DelegatingHandler
        {
            private SendDelegate _sendDelegate;

            public SendDelegate GetSendDelegate()
            {
                return _sendDelegate;
            }

            public void SetSendDelegate(SendDelegate e)
            {
                _sendDelegate = e;
            }

            public ForwardingHandler(System.Net.Http.HttpMessageHandler e) : base(e)
            {
            }

            protected override System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage> SendAsync(System.Net.Http.HttpRequestMessage e, System.Threading.CancellationToken i)
            {
                // Hands control back to the owning client's OnSendAsync.
                return GetSendDelegate().Invoke(e, i);
            }

            public System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage> SendAsyncInternal(System.Net.Http.HttpRequestMessage e, System.Threading.CancellationToken i)
            {
                // Exposes the protected base SendAsync so the client can reach the inner handler
                // without re-entering the overridden SendAsync.
                return base.SendAsync(e, i);
            }
        }
    }
}
