/*
 * Request body for client authentication, carrying an identity key, an instance identifier and a
 * certificate chain. It has no JsonProperty attributes, so Json.NET uses the property names as
 * written. It writes byte arrays as base64 strings, and the chain as an array of them.
 */
using Newtonsoft.Json;

namespace VelnoLin.Fundamentals.Security.NodeAuthenticationClient.Contracts
{
    internal class ClientAuthenticationRequest
    {
        private byte[] identityKey;
        private string uniqueInstanceIdentifier;
        private byte[][] certificateChain;

        public ClientAuthenticationRequest()
        {
        }

        public byte[] IdentityKey
        {
            get { return this.identityKey; }
            set
            {
                this.identityKey = value;
            }
        }

        public string UniqueInstanceIdentifier
        {
            get { return this.uniqueInstanceIdentifier; }
            set
            {
                this.uniqueInstanceIdentifier = value;
            }
        }

        public byte[][] CertificateChain
        {
            get { return this.certificateChain; }
            set
            {
                this.certificateChain = value;
            }
        }
    }

}
