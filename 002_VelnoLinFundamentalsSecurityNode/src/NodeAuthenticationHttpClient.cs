/*
 * An HTTP client that authenticates to a node with bearer tokens and pins the server's TLS
 * certificate. The first send runs InitializeAsync, which fetches the server intermediate
 * certificates over a closing connection while the validation callback accepts any certificate.
 * After that, OnServerCertificateValidation rebuilds each server chain from the pinned roots plus
 * those intermediates. Requests without an Authorization header go through SendAuthenticatedAsync,
 * which gets or renews tokens under a mutex before sending. Apart from the bootstrap download,
 * sends pass DoSendAsync, which waits for initialization and throws when the last certificate
 * check failed.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using VelnoLin.Fundamentals.Security.NodeAuthenticationClient.Contracts;

namespace VelnoLin.Fundamentals.Security.NodeAuthenticationClient
{
    public class NodeAuthenticationHttpClient : InterceptingHttpClient
    {
        private const string BEARER_TOKEN_SCHEME = "Bearer";

        public delegate void OnInitializedEventHandler(object sender, OnInitializedEventArgs e);

        protected NodeAuthenticationOptions Options { get; }

        /// <summary>
        /// Null until InitializeAsync loads them; OnInitializedCallback uses null to decide between
        /// calling back at once and waiting for the event.
        /// </summary>
        protected virtual X509Certificate2Collection ServerIntermediateCertificates { get; set; }

        /// <summary>
        /// Raised by a successful InitializeAsync; handlers added through OnInitializedCallback
        /// remove themselves after running.
        /// </summary>
        private event OnInitializedEventHandler OnInitialized;

        /// <summary>
        /// DER encodings of the client's chain above the client certificate, computed once in the
        /// constructor and sent with every client authentication.
        /// </summary>
        private readonly byte[][] _clientCertificateValidationChain;
        /// <summary>
        /// Serializes token checks and renewal so concurrent requests share one renewal; it is
        /// released before the actual request is sent.
        /// </summary>
        private readonly SemaphoreSlim _authenticationMutex = new SemaphoreSlim(1);
        private readonly SemaphoreSlim _initializeMutex = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Starts closed and gets one count when initialization finishes; each waiter takes and
        /// gives back that count, so it stays open afterwards.
        /// </summary>
        private readonly SemaphoreSlim _initialized = new SemaphoreSlim(0);

        private SecurityTokenContainer _securityTokenContainer;

        /// <summary>
        /// True only while InitializeAsync is loading intermediates, the one window in which the
        /// validation callback accepts a server certificate without chain checks.
        /// </summary>
        private volatile bool _isInitializing;
        private volatile bool _isInitialized;
        /// <summary>
        /// Result of the most recent server chain validation; once initialized, DoSendAsync throws
        /// if it is false.
        /// </summary>
        private volatile bool _isValidCertificate;
        private volatile bool _isDisposed;

        public NodeAuthenticationHttpClient(NodeAuthenticationOptions options) : this(options, new HttpClientHandler())
        {
        }

        /// <summary>
        /// The base constructor wraps the handler and locates its HttpClientHandler. The client
        /// certificate is checked against the pinned certificates before any network use, so a
        /// mismatching certificate fails here.
        /// </summary>
        public NodeAuthenticationHttpClient(NodeAuthenticationOptions options, HttpMessageHandler handler) : base(handler)
        {
            Options = options ?? throw new ArgumentNullException(nameof(options));
            EnsureValidClientCertificate(options.ClientCertificate, options.PinnedCertificates, out _clientCertificateValidationChain);

            // Manual mode makes the handler offer the certificates in this collection for TLS
            // client authentication.
            ClientHandler.ClientCertificates.Add(Options.ClientCertificate);
            ClientHandler.ClientCertificateOptions = ClientCertificateOption.Manual;
            ClientHandler.ServerCertificateCustomValidationCallback += OnServerCertificateValidation;
        }

        /// <summary>
        /// Runs the callback synchronously when intermediates are already loaded; otherwise
        /// registers a one-shot wrapper on OnInitialized.
        /// </summary>
        public void OnInitializedCallback(OnInitializedEventHandler callback)
        {
            if (ServerIntermediateCertificates != null)
            {
                callback(this, new OnInitializedEventArgs { ServerIntermediateCertificates = ServerIntermediateCertificates });
                return;
            }

            OnInitialized += OnInitializedInternal;
            // Unsubscribes itself after the first call so the callback fires at most once.
            void OnInitializedInternal(object sender, OnInitializedEventArgs args)
            {
                callback(sender, args);
                OnInitialized -= OnInitializedInternal;
            }
        }

        /// <summary>
        /// Calls after success return immediately. A failed load leaves the instance uninitialized,
        /// so a later call retries.
        /// </summary>
        public async Task InitializeAsync(CancellationToken cancellationToken = default)
        {
            CheckDisposed();
            await _initializeMutex.WaitAsync(cancellationToken);
            try
            {
                if (_isInitialized) return;
                // Opens the window in which OnServerCertificateValidation accepts the bootstrap
                // request's certificate.
                _isInitializing = true;

                // If the download throws, both flags end up false through the finally block and
                // the exception reaches the caller.
                ServerIntermediateCertificates = await TryLoadServerIntermediateCertificates(cancellationToken).ConfigureAwait(false);
                _isInitialized = true;
                // The flag is set before the gate opens, so a waiter in DelayUntilInitialized
                // finds the instance initialized when it resumes.
                _initialized.Release();

                // The local copy keeps the invocation list fixed while one-shot handlers remove
                // themselves.
                OnInitializedEventHandler handler = OnInitialized;
                handler?.Invoke(this, new OnInitializedEventArgs { ServerIntermediateCertificates = ServerIntermediateCertificates });
            }
            finally
            {
                _isInitializing = false;
                _initializeMutex.Release();
            }
        }

        /// <summary>
        /// Entry point from the handler pipeline for each request sent through this client. It
        /// initializes lazily, then either passes the request on unchanged or adds token handling.
        /// </summary>
        protected override async Task<HttpResponseMessage> OnSendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (!_isInitialized)
            {
                try
                {
                    await InitializeAsync(cancellationToken);
                }
                catch (Exception ex)
                {
                    // Any initialization failure, including cancellation, surfaces wrapped, with
                    // the original as inner exception.
                    throw new Exception("Initialization failed.", ex);
                }
            }

            // Requests that already carry an Authorization header skip token handling but still go
            // through DoSendAsync and its certificate check.
            if (!IsAuthenticationHandlingRequiredForRequest(request)) return await base.OnSendAsync(request, cancellationToken);

            return await SendAuthenticatedAsync(request, cancellationToken);
        }

        /// <summary>
        /// Override to choose which requests get a bearer token; by default only those without an
        /// Authorization header.
        /// </summary>
        protected virtual bool IsAuthenticationHandlingRequiredForRequest(HttpRequestMessage request) => request.Headers.Authorization == null;

        /// <summary>
        /// Before initialization it accepts any certificate, but only during InitializeAsync and
        /// only if the request did not ask to keep the connection: ConnectionClose false throws,
        /// while null passes.
        /// </summary>
        protected virtual bool OnServerCertificateValidation(HttpRequestMessage request, X509Certificate2 serverCertificate, X509Chain chain, SslPolicyErrors policyErrors)
        {
            var pinnedCertificates = Options.PinnedCertificates.Cast<X509Certificate2>().ToArray();
            var intermediateCertificates = ServerIntermediateCertificates;

            if (!_isInitialized)
            {
                if (!_isInitializing) throw new InvalidOperationException("The instance is not properly initialized.");
                if (request.Headers.ConnectionClose == false) throw new InvalidOperationException("The request is not properly configured. During early initialization phase connections cannot be re-used.");

                return true;
            }

            var policy = new X509ChainPolicy
            {
                // we do not check the revocation status since a Sidexis 4 node will always have the same (self signed) root certificate
                RevocationMode = X509RevocationMode.NoCheck,

                // since the intermediate certificate is not part of the regular certificate store, it will be part of the additional certificates
                // to build the complete chain and to validate the pinned root certificates
                VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority
            };
            policy.ExtraStore.AddRange(pinnedCertificates);
            policy.ExtraStore.AddRange(intermediateCertificates);

            // Certificates from the platform-built chain, such as intermediates sent in the
            // handshake, are added to the extra store minus the pinned roots and the server
            // certificate itself, so the rebuild can use them.
            var chainCertificates = chain.ChainElements
                .Cast<X509ChainElement>()
                .Select(element => element.Certificate)
                .Except(pinnedCertificates)
                .Where(certificate => !certificate.Equals(serverCertificate))
                .ToArray();
            policy.ExtraStore.AddRange(chainCertificates);

            // Builds a fresh chain under this policy rather than relying on the chain the platform
            // built.
            using var serverChain = new X509Chain { ChainPolicy = policy };
            var isChainBuildSuccessful = serverChain.Build(serverCertificate);

            // Accepts only a clean chain or one whose sole status is UntrustedRoot. For example,
            // server to intermediate to a self-signed pinned root yields exactly UntrustedRoot,
            // while an expired certificate adds a second status and fails.
            isChainBuildSuccessful = isChainBuildSuccessful && (serverChain.ChainStatus.Length == 0 || (serverChain.ChainStatus.Length == 1 && serverChain.ChainStatus[0].Status == X509ChainStatusFlags.UntrustedRoot));
            // The top element must be one of the pinned certificates, so a chain ending at any
            // other root is rejected, even a system-trusted one with empty status.
            isChainBuildSuccessful = isChainBuildSuccessful && pinnedCertificates.Contains(serverChain.ChainElements[serverChain.ChainElements.Count - 1].Certificate);

            // Stored for DoSendAsync, which checks it after the response arrives.
            _isValidCertificate = isChainBuildSuccessful;
            return isChainBuildSuccessful;
        }

        /// <summary>
        /// Token calls and ordinary requests come through here. It waits for initialization, sends
        /// through the inner handler and enforces the stored certificate result.
        /// </summary>
        protected override async Task<HttpResponseMessage> DoSendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            await DelayUntilInitialized(cancellationToken);

            if(!_isInitialized)
            {
                // ensure to always create a new connection during initialization to force certificate validation
                request.Headers.ConnectionClose = true;
            }

            var response = await base.DoSendAsync(request, cancellationToken).ConfigureAwait(false);
            // A pooled connection does not rerun the validation callback, so this uses the result
            // stored by the last handshake.
            if (_isInitialized && !_isValidCertificate) throw new SecurityException("Certificate validation was not performed properly. Connection must be assumed as tampered.");

            return response;
        }

        /// <summary>
        /// Returns at once when initialized; otherwise it waits up to 10 seconds for the gate and
        /// throws on timeout, and cancellation makes WaitAsync throw.
        /// </summary>
        private async Task DelayUntilInitialized(CancellationToken cancellationToken)
        {
            if (!_isInitialized)
            {
                if (await _initialized.WaitAsync(10000, cancellationToken))
                {
                    // Gives the count back so the gate stays open for other waiters.
                    _initialized.Release();
                    return;
                }
                else
                {
                    throw new Exception("Sidexis 4 connection not Initialized");
                }
            }
        }

        /// <summary>
        /// The _isDisposed flag makes sure the semaphores are disposed only once. After that
        /// InitializeAsync throws ObjectDisposedException, and the base call disposes the client
        /// and its handler.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!_isDisposed)
                {
                    _isDisposed = true;
                    _authenticationMutex.Dispose();
                    _initializeMutex.Dispose();
                    _initialized.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Renews under the mutex when there is no token, when the token is within 10 seconds of
        /// expiry, or when renewal is forced. It tries a refresh first if a refresh token exists,
        /// then full authentication. Example: Expires 300 gives a ValidityPeriod of 300 s, so
        /// renewal starts at an Age of 290 s.
        /// </summary>
        private async Task<HttpResponseMessage> SendAuthenticatedAsync(HttpRequestMessage request, CancellationToken cancellationToken, bool forceReAuthentication = false)
        {
            await _authenticationMutex.WaitAsync(cancellationToken).ConfigureAwait(false);
            HttpResponseMessage result;
            try
            {
                if (_securityTokenContainer == null || _securityTokenContainer.Age >= _securityTokenContainer.ValidityPeriod.Subtract(TimeSpan.FromSeconds(10)) || forceReAuthentication)
                {
                    var isTokenRefreshed = false;
                    if (!string.IsNullOrEmpty(_securityTokenContainer?.RefreshToken))
                    {
                        isTokenRefreshed = (await TryRefreshAuthenticationAsync(cancellationToken).ConfigureAwait(false)).IsSuccessStatusCode;
                    }

                    if (!isTokenRefreshed)
                    {
                        var authenticationResult = await TryAuthenticateClientAsync(cancellationToken).ConfigureAwait(false);
                        // A failed authentication response is returned to the caller instead of
                        // sending the request.
                        if (!authenticationResult.IsSuccessStatusCode) return authenticationResult;
                    }
                }

                // The container is read under the mutex; the request itself goes out after
                // release, so slow requests do not block renewal by others.
                if (!string.IsNullOrEmpty(_securityTokenContainer?.AccessToken))
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue(BEARER_TOKEN_SCHEME, _securityTokenContainer.AccessToken);
                }
            }
            finally
            {
                _authenticationMutex.Release();
            }

            result = await DoSendAsync(request, cancellationToken).ConfigureAwait(false);
            // A 401 triggers one retry with forced renewal, which overwrites the Authorization
            // header; a second 401 is returned as is.
            if (result.StatusCode == HttpStatusCode.Unauthorized && !forceReAuthentication) return await SendAuthenticatedAsync(request, cancellationToken, true).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Posts the identity key, instance id and chain. On success it stores the returned tokens
        /// only if the server identifier matches. It returns a new response copying only status and
        /// reason, not the body.
        /// </summary>
        private async Task<HttpResponseMessage> TryAuthenticateClientAsync(CancellationToken cancellationToken)
        {
            var clientAuthenticationRequest = new ClientAuthenticationRequest
            {
                IdentityKey = Options.IdentityKey,
                UniqueInstanceIdentifier = Options.UniqueInstanceIdentifier,
                CertificateChain = _clientCertificateValidationChain
            };

            var uri = $"{Options.AuthenticationController}/authenticateClient";
            var request = new HttpRequestMessage(HttpMethod.Post, uri)
            {
                Content = new StringContent(JsonConvert.SerializeObject(clientAuthenticationRequest), Encoding.UTF8, "application/json")
            };

            // Timing starts before the request, so token age includes the round trip and renewal
            // happens slightly early.
            var watch = new Stopwatch();
            watch.Start();

            var result = await DoSendAsync(request, cancellationToken).ConfigureAwait(false);
            if (result.IsSuccessStatusCode)
            {
                var responseContent = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                var clientAuthenticationResult = JsonConvert.DeserializeObject<AuthenticationResult>(responseContent);

                // A mismatching server identifier discards the tokens and reports 401.
                if(await ValidateServerUid(cancellationToken))
                    _securityTokenContainer = new SecurityTokenContainer(clientAuthenticationResult.AccessToken, clientAuthenticationResult.RefreshToken, TimeSpan.FromSeconds(clientAuthenticationResult.Expires), watch);
                else
                    return new HttpResponseMessage(HttpStatusCode.Unauthorized) { ReasonPhrase = "Invalid server identifier" };
            }

            return new HttpResponseMessage(result.StatusCode) { ReasonPhrase = result.ReasonPhrase };
        }

        /// <summary>
        /// Without a configured expected identifier any server passes. Otherwise the raw response
        /// body must equal it ignoring case, and a failed request counts as a mismatch.
        /// </summary>
        private async Task<bool> ValidateServerUid(CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(Options.UniqueServerInstanceIdentifier))
                return true;

            var uri = $"{Options.AuthenticationController}/uniqueInstanceIdentifier";
            var request = new HttpRequestMessage(HttpMethod.Get, uri);
            var result = await DoSendAsync(request, cancellationToken).ConfigureAwait(false);

            if (!result.IsSuccessStatusCode) return false;

            var responseContent = await result.Content.ReadAsStringAsync().ConfigureAwait(false);

            return responseContent.Equals(Options.UniqueServerInstanceIdentifier, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Exchanges both current tokens for a new pair, with the same timing, server identifier
        /// check and status-only result as TryAuthenticateClientAsync. It returns 401 without
        /// tokens and 501 without a refresh token.
        /// </summary>
        private async Task<HttpResponseMessage> TryRefreshAuthenticationAsync(CancellationToken cancellationToken)
        {
            if (_securityTokenContainer == null) return new HttpResponseMessage(HttpStatusCode.Unauthorized) { ReasonPhrase = "Not authorized." };
            if (string.IsNullOrEmpty(_securityTokenContainer.RefreshToken)) return new HttpResponseMessage(HttpStatusCode.NotImplemented) { ReasonPhrase = "Authentication refresh not supported." };

            var refreshRequest = new RefreshAuthenticationRequest
            {
                AccessToken = _securityTokenContainer.AccessToken,
                RefreshToken = _securityTokenContainer.RefreshToken
            };

            var uri = $"{Options.AuthenticationController}/refreshAuthentication";
            var request = new HttpRequestMessage(HttpMethod.Post, uri)
            {
                Content = new StringContent(JsonConvert.SerializeObject(refreshRequest), Encoding.UTF8, "application/json")
            };

            var watch = new Stopwatch();
            watch.Start();

            var result = await DoSendAsync(request, cancellationToken).ConfigureAwait(false);
            if (result.IsSuccessStatusCode)
            {
                var responseContent = await result.Content.ReadAsStringAsync().ConfigureAwait(false);
                var clientAuthenticationResult = JsonConvert.DeserializeObject<AuthenticationResult>(responseContent);

                if(await ValidateServerUid(cancellationToken))
                    _securityTokenContainer = new SecurityTokenContainer(clientAuthenticationResult.AccessToken, clientAuthenticationResult.RefreshToken, TimeSpan.FromSeconds(clientAuthenticationResult.Expires), watch);
                else
                    return new HttpResponseMessage(HttpStatusCode.Unauthorized) { ReasonPhrase = "Invalid Sidexis 4 server identifier." };
            }

            return new HttpResponseMessage(result.StatusCode) { ReasonPhrase = result.ReasonPhrase };
        }

        /// <summary>
        /// A 401 on revocation also counts as success: the stored tokens are cleared and 200 is
        /// returned. Without tokens it returns 200 without sending anything.
        /// </summary>
        private async Task<HttpResponseMessage> TryRevokeAuthenticationAsync(CancellationToken cancellationToken)
        {
            if (_securityTokenContainer == null) return new HttpResponseMessage(HttpStatusCode.OK);
            if(!string.IsNullOrEmpty(_securityTokenContainer?.AccessToken))
            {
                var uri = $"{Options.AuthenticationController}/revokeAuthentication";
                var request = new HttpRequestMessage(HttpMethod.Post, uri);
                request.Headers.Authorization = new AuthenticationHeaderValue(BEARER_TOKEN_SCHEME, _securityTokenContainer.AccessToken);

                var revokeResult = await DoSendAsync(request, cancellationToken).ConfigureAwait(false);
                if(revokeResult.IsSuccessStatusCode || revokeResult.StatusCode == HttpStatusCode.Unauthorized)
                {
                    _securityTokenContainer = null;
                    return new HttpResponseMessage(HttpStatusCode.OK);
                }

                return new HttpResponseMessage(revokeResult.StatusCode) { ReasonPhrase = revokeResult.ReasonPhrase };
            }

            return new HttpResponseMessage(HttpStatusCode.OK);
        }

        /// <summary>
        /// Uses base.DoSendAsync, bypassing this class's override, which would wait on the gate
        /// InitializeAsync only opens after this returns. ConnectionClose keeps this unchecked
        /// connection from being reused.
        /// </summary>
        public async Task<X509Certificate2Collection> TryLoadServerIntermediateCertificates(CancellationToken cancellationToken)
        {
            var uri = $"{Options.AuthenticationController}/intermediateCertificates";
            var request = new HttpRequestMessage(HttpMethod.Get, uri)
            {
                Headers = { ConnectionClose = true }
            };

            var response = await base.DoSendAsync(request, cancellationToken).ConfigureAwait(false);
            // A non-success status throws HttpRequestException, which fails InitializeAsync.
            response.EnsureSuccessStatusCode();

            // The body is a JSON byte array, a base64 string to Newtonsoft, that Import parses
            // into the certificate collection.
            var certificatesBytes = JsonConvert.DeserializeObject<byte[]>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            var certificates = new X509Certificate2Collection();
            certificates.Import(certificatesBytes);
            return certificates;
        }

        /// <summary>
        /// Builds the client chain with the pinned certificates as extra store. It throws
        /// InvalidOperationException unless the chain builds cleanly or with UntrustedRoot alone.
        /// The output holds the remaining chain elements in DER form, from the issuer up to the
        /// root.
        /// </summary>
        private static void EnsureValidClientCertificate(X509Certificate2 clientCertificate, X509Certificate2Collection pinnedCertificates, out byte[][] clientCertificateValidationChain)
        {
            var policy = new X509ChainPolicy
            {
                // we do not check the revocation status since the node will be most likely to have the same (self signend) root certificate
                RevocationMode = X509RevocationMode.NoCheck,

                // the intermediate certificates must not be part of the regular certificate store, it should be an additional certificate
                // required to build the complete chain and to validate the self signed root certificate to pin the trust on
                VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority
            };
            policy.ExtraStore.AddRange(pinnedCertificates);

            using var clientChain = new X509Chain { ChainPolicy = policy };
            if (!clientChain.Build(clientCertificate) || !(clientChain.ChainStatus.Length == 0 || (clientChain.ChainStatus.Length == 1 && clientChain.ChainStatus[0].Status == X509ChainStatusFlags.UntrustedRoot))) throw new InvalidOperationException($"Client certificate {clientCertificate} does not match the client certificate validation chain.");

            clientCertificateValidationChain = EncodePublicKeys(clientChain
                .ChainElements
                .Cast<X509ChainElement>()
                .Select(element => element.Certificate)
                .Where(certificate => !certificate.Equals(clientCertificate))
                ).ToArray();
        }

        /// <summary>
        /// Exports each certificate in DER form; lazily, so the caller's ToArray performs the
        /// exports.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<byte[]> EncodePublicKeys(System.Collections.Generic.IEnumerable<X509Certificate2> certificateCollection)
        {
            foreach (X509Certificate2 certificate in certificateCollection)
            {
                yield return certificate.Export(X509ContentType.Cert);
            }
        }

        private void CheckDisposed()
        {
            if (_isDisposed) throw new ObjectDisposedException(GetType().ToString());
        }
    }
}
