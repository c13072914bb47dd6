/*
 * Request body for renewing authentication, carrying the current access and refresh tokens. With
 * no JsonProperty attributes, Json.NET writes them as AccessToken and RefreshToken, the same names
 * the response contract uses.
 */
using Newtonsoft.Json;

namespace VelnoLin.Fundamentals.Security.NodeAuthenticationClient.Contracts
{
    internal class RefreshAuthenticationRequest
    {
        private string accessToken;
        private string refreshToken;

        public RefreshAuthenticationRequest()
        {
        }

        public string AccessToken
        {
            get { return this.accessToken; }
            set
            {
                this.accessToken = value;
            }
        }

        public string RefreshToken
        {
            get { return this.refreshToken; }
            set
            {
                this.refreshToken = value;
            }
        }
    }
}
