using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace VelnoLin.Fundamentals.Security.NodeAuthenticationClient
{
    /// <summary>
    /// Provides a HTTP client with hooking capabilities to intercept message sending operations.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class InterceptingHttpClient : HttpClient
    {
        /// <summary>
        /// Same shape as SendAsync, so the handler can hand each request back to the owning client.
        /// </summary>
        private delegate Task<HttpResponseMessage> SenderDelegate(HttpRequestMessage request, CancellationToken cancellationToken);

        /// <summary>
        /// Provides a <see cref="HttpMessageHandler"/> implementation with hooking capabilities to intercept message sending operations.
        /// </summary>
        private sealed class InterceptionDelegatingHandler : DelegatingHandler
        {
            /// <summary>
            /// A message sender implementation that can be used to intercept the message sending operation. 
            /// </summary>
            public SenderDelegate InterceptionHandler { get; set; }

            /// <summary>
            /// Instantiates a new instance of the <see cref="InterceptionDelegatingHandler"/> class.
            /// </summary>
            /// <param name="realHandler"></param>
            public InterceptionDelegatingHandler(HttpMessageHandler realHandler) : base(realHandler)
            {
            }

            /// <summary>
            /// Forwards the sending of a HTTP request to the actual implementation.
            /// </summary>
            /// <param name="request">The HTTP request message to send.</param>
            /// <param name="cancellationToken">A cancellation token to cancel operation.</param>
            /// <returns>The HTTP response message.</returns>
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // Every request the base HttpClient sends ends up here and goes to the client's
                // OnSendAsync. The private constructor sets the delegate before the instance is
                // returned.
                return InterceptionHandler(request, cancellationToken);
            }

            /// <summary>
            /// Invokes the HTTP sending operation of the real delegation handler  
            /// </summary>
            /// <param name="request">The HTTP request message to send.</param>
            /// <param name="cancellationToken">A cancellation token to cancel operation.</param>
            /// <returns>The HTTP response message.</returns>
            public Task<HttpResponseMessage> DoSendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // Skips the interception and goes straight to the inner handler. Calling SendAsync
                // here would loop back into OnSendAsync.
                return base.SendAsync(request, cancellationToken);
            }
        }

        private readonly InterceptionDelegatingHandler _handler;

        /// <summary>
        /// Gets the current actual <see cref="HttpClientHandler"/> of the current handler pipeline.
        /// </summary>
        protected HttpClientHandler ClientHandler { get; }

        /// <summary>
        /// Instantiates a new instance of the <see cref="InterceptingHttpClient"/> class.
        /// </summary>
        public InterceptingHttpClient() : this(new HttpClientHandler())
        {
        }

        /// <summary>
        /// Instantiates a new instance of the <see cref="InterceptingHttpClient"/> class.
        /// </summary>
        public InterceptingHttpClient(HttpMessageHandler handler) : this(new InterceptionDelegatingHandler(handler))
        {
        }

        private InterceptingHttpClient(InterceptionDelegatingHandler handler) : base(handler)
        {
            _handler = handler;
            // Links the handler back to this instance. Subclass overrides of OnSendAsync take
            // effect here, even though this runs in the base constructor.
            handler.InterceptionHandler = OnSendAsync;
            // Resolved once. Throws if the innermost handler is not an HttpClientHandler, such as
            // when a SocketsHttpHandler is passed.
            ClientHandler = GetHttpClientHandler(handler);
        }

        /// <summary>
        /// Called when a HTTP request has to be sent to the server.
        /// </summary>
        /// <param name="request">The HTTP request message to send.</param>
        /// <param name="cancellationToken">A cancellation token to cancel operation.</param>
        /// <returns>The HTTP response message.</returns>
        protected virtual Task<HttpResponseMessage> OnSendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // With no override, requests pass through unchanged.
            return DoSendAsync(request, cancellationToken);
        }

        /// <summary>
        /// Called to perform the sending of the HTTP request message in the actual implementation.
        /// </summary>
        /// <param name="request">The HTTP request message to send.</param>
        /// <param name="cancellationToken">A cancellation token to cancel operation.</param>
        /// <returns>The HTTP response message.</returns>
        protected virtual Task<HttpResponseMessage> DoSendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            return _handler.DoSendAsync(request, cancellationToken);
        }

        private HttpClientHandler GetHttpClientHandler(HttpMessageHandler handler)
        {
            // Walks down nested delegating handlers until the innermost handler is reached.
            if (handler is DelegatingHandler delegatingHandler) return GetHttpClientHandler(delegatingHandler.InnerHandler);
            if (handler is HttpClientHandler clientHandler) return clientHandler;

            throw new InvalidOperationException($"Unknown message handler used (type='{handler.GetType().Name}').");
        }
    }
}
