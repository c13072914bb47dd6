/*
 * Records one callback registration: its target URL, the type names it covers, timing limits and
 * authentication settings. The parameterless constructor sets only RetentionTimeInMinutes to 60
 * and BufferSize to 64. It leaves NotificationIntervalInMsec at 0 and KeepAlive and
 * SendEmptyNotificationAsHeartbeat false. The full constructor replaces null limits with defaults,
 * clamps them and stamps the registration time.
 */
using System;

namespace Evvovik.Api.AppServices.V5.Types.EntitySynchronisation
{
    public class RegisteredCallback
    {
        public RegisteredCallback()
        {
            RetentionTimeInMinutes = 60;
            BufferSize = 64;
        }

        public RegisteredCallback(System.Guid guid,
                                  string callbackUrl,
                                  string[] registeredTypes,
                                  bool sendEmptyNotificationAsHeartbeat,
                                  int? retentionTimeInMinutes,
                                  int? notificationIntervalInMsec,
                                  int? maxQueueLength,
                                  CallbackAuthenticationMethod authenticationMethod = CallbackAuthenticationMethod.None,
                                  string securedAuthenticationCredentials = null)
        {
            RetentionTimeInMinutes = 60;
            BufferSize = 64;

            Guid         = guid;
            RegisteredTypes = registeredTypes;
            CallbackUrl  = callbackUrl;
            SendEmptyNotificationAsHeartbeat = sendEmptyNotificationAsHeartbeat;
            // Null becomes 60 and anything below 1 is raised to 1: -5 gives 1, and 30 stays 30.
            RetentionTimeInMinutes = Math.Max(1, retentionTimeInMinutes ?? 60);
            // Lower bound only: null becomes 3000, 50 becomes 100, and 10000 stays 10000.
            NotificationIntervalInMsec = Math.Max(100, notificationIntervalInMsec ?? 3000);
            // Upper bound only: null becomes 64 and 5000 becomes 1024, while 0 or a negative value
            // passes through unchanged.
            BufferSize             = Math.Min(1024, maxQueueLength ?? 64);
            // Local time from DateTime.Now, not UTC.
            RegistrationTimestamp  = DateTime.Now;
            KeepAlive              = true;
            AuthenticationMethod   = authenticationMethod;
            SecuredAuthenticationCredentials = securedAuthenticationCredentials;
        }

        public Guid Guid { get; set; }

        public System.String[] RegisteredTypes { get; set; }

        public System.String CallbackUrl { get; set; }

        public DateTime? LastSyncAttempt { get; set; }

        public DateTime? LastSucceededSync { get; set; }

        public int RetentionTimeInMinutes { get; set; }

        /// <summary>
        /// Neither constructor sets this, so it stays 0 unless assigned.
        /// </summary>
        public int TimeoutPerCall { get; set; }

        public int BufferSize { get; set; }

        /// <summary>
        /// Get-only, so only the full constructor can set it; the parameterless one leaves it
        /// false.
        /// </summary>
        public bool SendEmptyNotificationAsHeartbeat { get; }

        public DateTime RegistrationTimestamp { get; set; }

        public bool KeepAlive { get; set; }

        public CallbackAuthenticationMethod AuthenticationMethod { get; set; }

        public string SecuredAuthenticationCredentials { get; set; }

        /// <summary>
        /// The minimum time between callbacks in msec.
        /// </summary>
        public int NotificationIntervalInMsec { get; set; }
    }
}
