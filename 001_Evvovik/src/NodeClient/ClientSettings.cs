/*
 * Bundles what a node client needs to reach and authenticate to an endpoint: a display name, an
 * alias, a certificate, a certificate chain, signing key material and the endpoint URI. Every
 * field except the endpoint is fixed at construction. The constructor rejects a null name, URI,
 * chain or key, but accepts a null alias and a null certificate.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace NodeClient
{
    public class ClientSettings
    {
        private Uri endpointUri;
        private readonly string clientName;
        private readonly string clientKey;
        private readonly X509Certificate2Collection intermediateCertificates;
        private readonly X509Certificate2 clientCertificate;
        /// <summary>
        /// The array is kept as passed, so later changes the caller makes to it show through
        /// KeyMaterial.
        /// </summary>
        private readonly byte[] keyMaterial;

        public Uri EndpointUri
        {
            get
            {
                return this.endpointUri;
            }

            // The setter does no null check, so the constructor's non-null guarantee holds only
            // until EndpointUri is assigned.
            set
            {
                this.endpointUri = value;
            }
        }

        public string ClientName
        {
            get
            {
                return this.clientName;
            }
        }

        public string ClientKey
        {
            get
            {
                return this.clientKey;
            }
        }

        public X509Certificate2Collection IntermediateCertificates
        {
            get
            {
                return this.intermediateCertificates;
            }
        }

        public X509Certificate2 ClientCertificate
        {
            get
            {
                return this.clientCertificate;
            }
        }

        public byte[] KeyMaterial
        {
            get
            {
                return this.keyMaterial;
            }
        }

        public ClientSettings(string displayName, string alias, X509Certificate2 serverCertificate, X509Certificate2Collection clientCertificateChain, byte[] nodeSignatureKey, Uri uri)
        {
            this.clientName = displayName ?? throw new ArgumentNullException(nameof(displayName));
            this.clientKey = alias;
            // The serverCertificate argument is stored as ClientCertificate, and
            // clientCertificateChain as IntermediateCertificates. Callers must match arguments by
            // parameter name, not by property name.
            this.clientCertificate = serverCertificate;
            this.endpointUri = uri ?? throw new ArgumentNullException(nameof(uri));
            this.intermediateCertificates = clientCertificateChain ?? throw new ArgumentNullException(nameof(clientCertificateChain));
            this.keyMaterial = nodeSignatureKey ?? throw new ArgumentNullException(nameof(nodeSignatureKey));
        }
    }
}
