using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using NodeAuthenticationServer;
using VelnoLin.Fundamentals.Security.NodeAuthenticationClient;
using Xunit;

namespace Api.Tests
{
    public class NodeAuthenticationTests
    {
        private const string Node = "node-1";
        /// <summary>
        /// A new random key on every run. Server and client must hold the same key for the node.
        /// </summary>
        private static readonly byte[] IdentityKey = RandomNumberGenerator.GetBytes(16);

        /// <summary>
        /// Builds a chain of root, intermediate and server certificate. The server certificate
        /// names both the loopback address and localhost, so the host check passes whichever the
        /// base address uses. OID 1.3.6.1.5.5.7.3.1 is TLS server authentication.
        /// </summary>
        private sealed class Pki
        {
            public X509Certificate2 Root, Intermediate, Server;

            public Pki(string name)
            {
                Root = Authority("CN=" + name + " Root", null);
                Intermediate = Authority("CN=" + name + " Intermediate", Root);
                using var key = RSA.Create(2048);
                var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                var san = new SubjectAlternativeNameBuilder();
                san.AddIpAddress(IPAddress.Loopback);
                san.AddDnsName("localhost");
                request.CertificateExtensions.Add(san.Build());
                request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                Server = Signed(request, key, Intermediate);
            }
        }

        private static X509Certificate2 Authority(string subject, X509Certificate2 issuer)
        {
            using var key = RSA.Create(2048);
            var request = new CertificateRequest(subject, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            // Marks a critical CA certificate with no path length limit, so the root may sign the
            // intermediate.
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
            request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
            if (issuer == null)
                return Reload(request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30)));
            return Signed(request, key, issuer);
        }

        private static X509Certificate2 Signed(CertificateRequest request, RSA key, X509Certificate2 issuer)
        {
            var serial = RandomNumberGenerator.GetBytes(8);
            // CertificateRequest.Create throws if notAfter lies past the issuer's NotAfter, so the
            // certificate ends one day earlier.
            using var certificate = request.Create(issuer, DateTimeOffset.UtcNow.AddDays(-1), new DateTimeOffset(issuer.NotAfter).AddDays(-1), serial);
            // Reloading through PKCS#12 gives a certificate with its private key bound, usable for
            // TLS.
            return Reload(certificate.CopyWithPrivateKey(key));
        }

        private static X509Certificate2 Reload(X509Certificate2 certificate) => X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pkcs12), null);

        /// <summary>
        /// Signed directly by the root, with no intermediate. OID 1.3.6.1.5.5.7.3.2 is TLS client
        /// authentication.
        /// </summary>
        private static X509Certificate2 ClientCertificate(X509Certificate2 root)
        {
            using var key = RSA.Create(2048);
            var request = new CertificateRequest("CN=" + Node, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.2") }, false));
            return Signed(request, key, root);
        }

        private static async Task<NodeAuthenticationServer.NodeAuthenticationServer> StartServer(Pki serverPki, X509Certificate2 clientRoot, int tokenLifetimeSeconds = 300)
        {
            var server = new NodeAuthenticationServer.NodeAuthenticationServer(new NodeAuthenticationServerOptions
            {
                ServerCertificate = serverPki.Server,
                IntermediateCertificates = new X509Certificate2Collection(serverPki.Intermediate),
                TrustedClientRoot = clientRoot,
                NodeIdentityKeys = new Dictionary<string, byte[]> { [Node] = IdentityKey },
                UniqueInstanceIdentifier = "server-1",
                TokenLifetimeSeconds = tokenLifetimeSeconds
            });
            await server.StartAsync();
            return server;
        }

        private static NodeAuthenticationHttpClient Client(NodeAuthenticationServer.NodeAuthenticationServer server, X509Certificate2 clientCertificate, X509Certificate2 pinned)
        {
            // The server's chain must end in one of the pinned roots.
            var options = new NodeAuthenticationOptions(Node, "server-1", clientCertificate, new X509Certificate2Collection(pinned), IdentityKey, server.AuthenticationController);
            return new NodeAuthenticationHttpClient(options) { BaseAddress = server.BaseAddress };
        }

        [Fact]
        public async Task NodeAuthentication_AuthenticatesWithClientCertificateAndSendsBearerToken()
        {
            var pki = new Pki("Site");
            await using var server = await StartServer(pki, pki.Root);
            using var client = Client(server, ClientCertificate(pki.Root), pki.Root);

            var response = await client.GetAsync("/v6/environment");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal(Node, await response.Content.ReadAsStringAsync());
            // Order of the server's calls: intermediates are fetched, the client authenticates,
            // then the instance identifier is checked.
            Assert.Equal(new[] { "intermediateCertificates", "authenticateClient", "uniqueInstanceIdentifier" }, server.Calls);
        }

        [Fact]
        public async Task NodeAuthentication_RefreshesTokenBeforeItExpires()
        {
            var pki = new Pki("Site");
            // a token valid for 10 s counts as due for refresh at once (the client refreshes 10 s ahead)
            await using var server = await StartServer(pki, pki.Root, tokenLifetimeSeconds: 10);
            using var client = Client(server, ClientCertificate(pki.Root), pki.Root);

            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/v6/environment")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/v6/environment")).StatusCode);

            // The second request refreshes the token and checks the instance identifier again. It
            // does not authenticate the client a second time.
            Assert.Equal(new[] { "intermediateCertificates", "authenticateClient", "uniqueInstanceIdentifier", "refreshAuthentication", "uniqueInstanceIdentifier" }, server.Calls);
        }

        [Fact]
        public async Task NodeAuthentication_RefusesServerCertificateOfUnpinnedRoot()
        {
            var site = new Pki("Site");
            var other = new Pki("Other");
            // The server presents a certificate of the Other chain while the client pins the Site
            // root.
            await using var server = await StartServer(other, site.Root);
            using var client = Client(server, ClientCertificate(site.Root), site.Root);

            await Assert.ThrowsAnyAsync<HttpRequestException>(() => client.GetAsync("/v6/environment"));
            // The request fails at the server certificate, before the client ever authenticates.
            Assert.DoesNotContain("authenticateClient", server.Calls);
        }
    }
}
