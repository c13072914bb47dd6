/*
 * JSON body of the refresh call, sending both current tokens together.
 */
namespace VelnoLin.Fundamentals.Security.NodeAuthenticationClient.Contracts
{
    internal class RefreshAuthenticationRequest
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
    }
}
