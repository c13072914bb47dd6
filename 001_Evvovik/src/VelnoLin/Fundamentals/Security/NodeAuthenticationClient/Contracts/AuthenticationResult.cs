/*
 * JSON contract for an authentication response. It maps the AccessToken, RefreshToken and Expires
 * properties through Json.NET under exactly those names.
 */
using Newtonsoft.Json;

namespace VelnoLin.Fundamentals.Security.NodeAuthenticationClient.Contracts
{
    internal class AuthenticationResult
    {
        private string accessToken;
        private string refreshToken;
        /// <summary>
        /// When the JSON has no Expires value, Json.NET leaves it at 0, and nothing here records
        /// its unit.
        /// </summary>
        private int expires;

        [JsonProperty("AccessToken")]
        public string AccessToken
        {
            get { return this.accessToken; }
            set
            {
                this.accessToken = value;
            }
        }

        [JsonProperty("RefreshToken")]
        public string RefreshToken
        {
            get { return this.refreshToken; }
            set
            {
                this.refreshToken = value;
            }
        }

        [JsonProperty("Expires")]
        public int Expires
        {
            get { return this.expires; }
            set
            {
                this.expires = value;
            }
        }
    }
}
