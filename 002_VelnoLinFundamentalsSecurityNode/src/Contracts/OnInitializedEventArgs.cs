/*
 * Passes the server intermediate certificates loaded during initialization to callbacks waiting
 * for that event.
 */
using System.Security.Cryptography.X509Certificates;

namespace VelnoLin.Fundamentals.Security.NodeAuthenticationClient.Contracts
{
    public class OnInitializedEventArgs
    {
        public X509Certificate2Collection ServerIntermediateCertificates { get; set; }
    }
}
