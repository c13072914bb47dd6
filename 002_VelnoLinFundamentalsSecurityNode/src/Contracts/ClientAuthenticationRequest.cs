/*
 * JSON body of the client authentication call, carrying identity key, instance identifier and
 * encoded certificate chain.
 */
namespace VelnoLin.Fundamentals.Security.NodeAuthenticationClient.Contracts
{
    internal class ClientAuthenticationRequest
    {
        public byte[] IdentityKey { get; set; }

        public string UniqueInstanceIdentifier { get; set; }

        public byte[][] CertificateChain { get; set; }
    }
}
