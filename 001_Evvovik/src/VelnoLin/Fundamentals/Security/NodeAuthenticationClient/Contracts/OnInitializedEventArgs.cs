/*
 * Passes the server's intermediate certificates to handlers of an initialization event. It does
 * not derive from EventArgs, and any handler can replace the collection.
 */
using System.Security.Cryptography.X509Certificates;

namespace VelnoLin.Fundamentals.Security.NodeAuthenticationClient.Contracts
{
    public class OnInitializedEventArgs
    {
        private X509Certificate2Collection serverIntermediateCertificates;

        public X509Certificate2Collection ServerIntermediateCertificates
        {
            get { return this.serverIntermediateCertificates; }
            set
            {
                this.serverIntermediateCertificates = value;
            }
        }
    }
}
