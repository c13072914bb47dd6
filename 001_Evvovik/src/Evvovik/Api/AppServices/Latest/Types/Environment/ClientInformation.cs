using System.ComponentModel.DataAnnotations;

namespace Evvovik.Api.AppServices.Latest.Types.Environment
{
    /// <summary>
    /// ClientInformation supported from 2.0.0.0
    /// </summary>
    public class ClientInformation
    {
        /// <summary>
        /// The unique id of the requesting client - normally this is the username
        /// of the logged in dental assistant/user in the CEREC Software
        /// </summary>
        [MinLength(4, ErrorMessage = "Id must be at least 4 Chars")]
        [MaxLength(128, ErrorMessage = "Id must be max 128 Chars")]
        public string Id { get; set; }

        /// <summary>
        /// The software version of the calling CEREC Software e.g "5.0.0.1"
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// The hostname of the machine running the calling CEREC Software
        /// </summary>
        [MinLength(4, ErrorMessage = "HostName must be at least 4 Chars")]
        [MaxLength(64, ErrorMessage = "HostName must be max 64 Chars")]
        public string HostName { get; set; }
    }
}
