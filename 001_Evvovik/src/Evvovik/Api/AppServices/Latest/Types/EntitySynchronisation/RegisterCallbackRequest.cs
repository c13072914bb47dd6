using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace Evvovik.Api.AppServices.Latest.Types.EntitySynchronisation
{
    /// <summary>
    /// Entity Callback Registration request object supported from 4.0.0.0
    /// </summary>
    public class RegisterCallbackRequest
    {
        /// <summary>
        /// Ctor
        /// </summary>
        [SuppressMessage("ReSharper", "ArrangeThisQualifier")]
        public RegisterCallbackRequest(
            string callbackUrl,
            string[] entityTypes,
            int? retentionTime = 60,
            int? notificationIntervalInMsec = 3000,
            int? bufferSize = 64,
            bool sendEmptyNotificationAsHeartbeat = true,
            CallbackAuthenticationMethod authenticationMethod = CallbackAuthenticationMethod.None,
            string authenticationCredentials = null)
        {
            // The constructor does not enforce the Range, Required or MinLength attributes. They
            // are only checked when validation runs, so a request built in code can hold
            // out-of-range values until it is validated.
            CallbackUrl = callbackUrl;
            EntityTypes = entityTypes;
            // Passing null replaces the default of 60 rather than keeping it. A null RetentionTime
            // passes the Range check, because Range ignores null.
            this.RetentionTime = retentionTime;
            // The defaults of 64 and 3000 lie inside their ranges of 1 to 300 and 100 to 10000. A
            // null value here is likewise not caught by Range.
            this.BufferSize = bufferSize;
            this.NotificationIntervalInMsec = notificationIntervalInMsec;
            SendEmptyNotificationAsHeartbeat = sendEmptyNotificationAsHeartbeat;
            AuthenticationMethod = authenticationMethod;
            // These values have no setter, so a deserializer can only fill them through this
            // constructor's parameter names. Renaming a parameter would stop the matching property
            // from being set.
            AuthenticationCredentials = authenticationCredentials;
        }

        /// <summary>
        /// Buffer size (1-300: Default 64)
        /// </summary>
        [Range(1, 300)]
        public int? BufferSize { get; set; }

        /// <summary>
        /// Notification interval in msec (100 - 10.000: Default 3000)
        /// For demands like this we use a background task which checks for changes at every
        /// <see cref="NotificationIntervalInMsec"/> tick.
        /// If a change was detected a notification is sent with the last Sequence number
        /// </summary>
        [Range(100, 10000)]
        public int? NotificationIntervalInMsec { get; set; }

        /// <summary>
        /// Callback Url for sending notification
        /// </summary>
        [Required]
        public string CallbackUrl { get; }

        /// <summary>
        /// Authentication method for Callback
        /// </summary>
        public CallbackAuthenticationMethod AuthenticationMethod { get; }

        /// <summary>
        /// Credentials used when sending HTTPS requests
        /// </summary>
        public string AuthenticationCredentials { get; }

        /// <summary>
        /// Retention time in seconds (60-86.400:) 
        /// If not set a retention time of 30 days is used implicit
        /// </summary>
        [Range(60, 86400)]
        public int? RetentionTime { get; }

        /// <summary>
        /// List of entities to register
        /// </summary>
        [Required]
        [MinLength(1)]
        public string[] EntityTypes { get; }

        /// <summary>
        /// Optional flag to send empty notifications as heartbeat: Default = true
        /// </summary>
        public bool SendEmptyNotificationAsHeartbeat { get; }
    }
}
