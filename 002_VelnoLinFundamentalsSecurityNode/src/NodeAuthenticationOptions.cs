/*
 * Carries the settings the authenticating client reads: the endpoint base that each request path
 * is appended to, the identity key and instance identifier sent when authenticating, the pinned
 * certificates and client certificate used for TLS chain checks, and an optional expected server
 * identifier.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace VelnoLin.Fundamentals.Security.NodeAuthenticationClient
{
    public class NodeAuthenticationOptions
    {
        public Uri AuthenticationController { get; set; }

        public string UniqueInstanceIdentifier { get; }

        public string UniqueServerInstanceIdentifier { get; }

        public X509Certificate2Collection PinnedCertificates { get; }

        public X509Certificate2 ClientCertificate { get; }

        public byte[] IdentityKey { get; }

        public NodeAuthenticationOptions(string uniqueInstanceIdentifier, string uniqueServerInstanceIdentifier, X509Certificate2 clientCertificate, X509Certificate2Collection pinnedCertificates, byte[] identityKey, Uri authenticationController)
        {
            UniqueInstanceIdentifier = uniqueInstanceIdentifier ?? throw new ArgumentNullException(nameof(uniqueInstanceIdentifier)); ;
            // May be null or empty; the client then skips the server identifier check after
            // authenticating or refreshing.
            UniqueServerInstanceIdentifier = uniqueServerInstanceIdentifier;
            ClientCertificate = clientCertificate;
            AuthenticationController = authenticationController ?? throw new ArgumentNullException(nameof(authenticationController));
            PinnedCertificates = pinnedCertificates ?? throw new ArgumentNullException(nameof(pinnedCertificates)); ;
            IdentityKey = identityKey ?? throw new ArgumentNullException(nameof(identityKey));
        }
    }
}
