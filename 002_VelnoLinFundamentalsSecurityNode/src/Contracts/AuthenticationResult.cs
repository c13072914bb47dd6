/*
 * Holds the JSON token response from authentication or refresh: access token, refresh token and
 * lifetime in seconds.
 */
using Newtonsoft.Json;

namespace VelnoLin.Fundamentals.Security.NodeAuthenticationClient.Contracts
{
    internal class AuthenticationResult
    {
        [JsonProperty("AccessToken")]
        public string AccessToken { get; set; }

        [JsonProperty("RefreshToken")]
        public string RefreshToken { get; set; }

        [JsonProperty("Expires")]
        public int Expires { get; set; }

    }
}
