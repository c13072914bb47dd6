// Stand-in for the node authentication endpoint of the App Services server (an outside service):
// serves what NodeAuthenticationHttpClient calls and issues real, expiring bearer tokens.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Server.Kestrel.Https;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace NodeAuthenticationServer
{
    public class NodeAuthenticationServerOptions
    {
        /// <summary>Listen address; port 0 picks a free port.</summary>
        public string Url { get; set; } = "https://127.0.0.1:0";
        public string AuthenticationPath { get; set; } = "/v6/authentication";
        public X509Certificate2 ServerCertificate { get; set; }
        public X509Certificate2Collection IntermediateCertificates { get; set; } = new X509Certificate2Collection();
        /// <summary>Root that the client certificate chains of the nodes must end in.</summary>
        public X509Certificate2 TrustedClientRoot { get; set; }
        /// <summary>Identity key of each node that may authenticate, by its unique instance identifier.</summary>
        public IDictionary<string, byte[]> NodeIdentityKeys { get; set; } = new Dictionary<string, byte[]>();
        public string UniqueInstanceIdentifier { get; set; } = Guid.NewGuid().ToString();
        public int TokenLifetimeSeconds { get; set; } = 300;
    }

    public sealed class NodeAuthenticationServer : IAsyncDisposable
    {
        private sealed class Session
        {
            public string Node;
            public string AccessToken;
            public string RefreshToken;
            public DateTime ExpiresUtc;
        }

        private sealed class ClientAuthenticationRequest
        {
            public byte[] IdentityKey { get; set; }
            public string UniqueInstanceIdentifier { get; set; }
            public byte[][] CertificateChain { get; set; }
        }

        private sealed class RefreshAuthenticationRequest
        {
            public string AccessToken { get; set; }
            public string RefreshToken { get; set; }
        }

        private readonly NodeAuthenticationServerOptions _options;
        private readonly ConcurrentDictionary<string, Session> _sessions = new ConcurrentDictionary<string, Session>();
        private readonly ConcurrentQueue<string> _calls = new ConcurrentQueue<string>();
        private WebApplication _app;

        public NodeAuthenticationServer(NodeAuthenticationServerOptions options)
        {
            _options = options ?? throw new ArgumentNullException(nameof(options));
        }

        public Uri BaseAddress { get; private set; }

        public Uri AuthenticationController => new Uri(BaseAddress, _options.AuthenticationPath);

        /// <summary>The authentication calls served, in order.</summary>
        public IReadOnlyList<string> Calls => _calls.ToArray();

        public async Task StartAsync()
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseKestrelHttpsConfiguration();
            builder.WebHost.UseUrls(_options.Url);
            builder.WebHost.ConfigureKestrel(kestrel => kestrel.ConfigureHttpsDefaults(https =>
            {
                https.ServerCertificate = _options.ServerCertificate;
                https.ServerCertificateChain = _options.IntermediateCertificates;
                https.ClientCertificateMode = ClientCertificateMode.RequireCertificate;
                // the chain of the node certificate is checked when the node authenticates
                https.ClientCertificateValidation = (certificate, chain, errors) => true;
            }));
            _app = builder.Build();

            var prefix = _options.AuthenticationPath.TrimEnd('/');
            _app.MapGet(prefix + "/intermediateCertificates", () =>
            {
                _calls.Enqueue("intermediateCertificates");
                return Json(_options.IntermediateCertificates.Export(X509ContentType.Pkcs7));
            });
            _app.MapGet(prefix + "/uniqueInstanceIdentifier", () =>
            {
                _calls.Enqueue("uniqueInstanceIdentifier");
                return Results.Text(_options.UniqueInstanceIdentifier);
            });
            _app.MapPost(prefix + "/authenticateClient", async (HttpContext context) =>
            {
                _calls.Enqueue("authenticateClient");
                var request = await ReadAsync<ClientAuthenticationRequest>(context);
                var clientCertificate = await context.Connection.GetClientCertificateAsync();
                if (request == null || clientCertificate == null || !IsKnownNode(request) || !IsTrustedChain(clientCertificate, request.CertificateChain))
                    return Results.Unauthorized();
                return Json(Issue(request.UniqueInstanceIdentifier));
            });
            _app.MapPost(prefix + "/refreshAuthentication", async (HttpContext context) =>
            {
                _calls.Enqueue("refreshAuthentication");
                var request = await ReadAsync<RefreshAuthenticationRequest>(context);
                if (request?.AccessToken == null || !_sessions.TryGetValue(request.AccessToken, out var session) || session.RefreshToken != request.RefreshToken)
                    return Results.Unauthorized();
                _sessions.TryRemove(session.AccessToken, out _);
                return Json(Issue(session.Node));
            });
            _app.MapPost(prefix + "/revokeAuthentication", (HttpContext context) =>
            {
                _calls.Enqueue("revokeAuthentication");
                var session = Authorized(context);
                if (session == null) return Results.Unauthorized();
                _sessions.TryRemove(session.AccessToken, out _);
                return Results.Ok();
            });
            // every other call is an API call: it needs a valid bearer token and answers with the node it belongs to
            _app.MapFallback((HttpContext context) =>
            {
                var session = Authorized(context);
                return session == null ? Results.Unauthorized() : Results.Text(session.Node);
            });

            await _app.StartAsync();
            var address = _app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            BaseAddress = new Uri(address);
        }

        public async ValueTask DisposeAsync()
        {
            if (_app != null) await _app.DisposeAsync();
        }

        private static IResult Json(object value) => Results.Text(JsonConvert.SerializeObject(value), "application/json");

        private static async Task<T> ReadAsync<T>(HttpContext context)
        {
            using var reader = new StreamReader(context.Request.Body);
            try
            {
                return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync());
            }
            catch (JsonException)
            {
                return default;
            }
        }

        private bool IsKnownNode(ClientAuthenticationRequest request)
        {
            return request.UniqueInstanceIdentifier != null && request.IdentityKey != null
                && _options.NodeIdentityKeys.TryGetValue(request.UniqueInstanceIdentifier, out var key)
                && CryptographicOperations.FixedTimeEquals(key, request.IdentityKey);
        }

        private bool IsTrustedChain(X509Certificate2 clientCertificate, byte[][] certificateChain)
        {
            using var chain = new X509Chain();
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
            chain.ChainPolicy.CustomTrustStore.Add(_options.TrustedClientRoot);
            foreach (var encoded in certificateChain ?? Array.Empty<byte[]>())
                chain.ChainPolicy.ExtraStore.Add(X509CertificateLoader.LoadCertificate(encoded));
            return chain.Build(clientCertificate);
        }

        private object Issue(string node)
        {
            var session = new Session
            {
                Node = node,
                AccessToken = NewToken(),
                RefreshToken = NewToken(),
                ExpiresUtc = DateTime.UtcNow.AddSeconds(_options.TokenLifetimeSeconds)
            };
            _sessions[session.AccessToken] = session;
            return new { session.AccessToken, session.RefreshToken, Expires = _options.TokenLifetimeSeconds };
        }

        private Session Authorized(HttpContext context)
        {
            var header = context.Request.Headers.Authorization.ToString();
            if (!header.StartsWith("Bearer ", StringComparison.Ordinal)) return null;
            return _sessions.TryGetValue(header.Substring("Bearer ".Length), out var session) && session.ExpiresUtc > DateTime.UtcNow ? session : null;
        }

        private static string NewToken() => Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
    }
}
