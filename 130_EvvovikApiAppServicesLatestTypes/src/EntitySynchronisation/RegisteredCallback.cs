using System;

namespace Evvovik.Api.AppServices.Latest.Types.EntitySynchronisation
{
    /// <summary>
    /// The parameterless constructor leaves NotificationIntervalInMsec and TimeoutPerCall at 0,
    /// Guid empty and KeepAlive false; only the other constructor applies the full defaults.
    /// </summary>
    public class RegisteredCallback
    {
        public RegisteredCallback()
        {
            RetentionTimeInMinutes = 60;
            BufferSize = 64;
        }

        /// <summary>
        /// Internal constructor used to hand over a request information to the callback manager internal storage
        /// </summary>
        public RegisteredCallback(Guid guid, string callbackUrl, string[] registeredTypes, bool sendEmptyNotificationAsHeartbeat, int? retentionTimeInMinutes, int? notificationIntervalInMsec, int? maxQueueLength, CallbackAuthenticationMethod authenticationMethod = CallbackAuthenticationMethod.None, string securedAuthenticationCredentials = null)
        {
            Guid = guid;
            RegisteredTypes = registeredTypes;
            CallbackUrl = callbackUrl;
            SendEmptyNotificationAsHeartbeat = sendEmptyNotificationAsHeartbeat;

            // Null becomes 60; anything below 1, including 0 or negative, is raised to 1. Example:
            // -5 gives 1.
            RetentionTimeInMinutes = Math.Max(1, retentionTimeInMinutes ?? 60); // 1 Minutes is the minimum
            // Null becomes 3000; values below 100 are raised to 100. Example: 20 gives 100.
            NotificationIntervalInMsec = Math.Max(100, notificationIntervalInMsec ?? 3000); // 100 ms is the minimum value
            // Only an upper bound is applied: 5000 gives 1024, null gives 64, but 0 or a negative
            // value passes through unchanged.
            BufferSize = Math.Min(1024, maxQueueLength ?? 64); // 1024 is our current upper bound for BufferSize. xmyEvvovik can be set up to 1024 today.
            // Recorded in UTC at construction time.
            RegistrationTimestamp = DateTime.UtcNow;
            // A new registration always starts as alive.
            KeepAlive = true;
            AuthenticationMethod = authenticationMethod;
            SecuredAuthenticationCredentials = securedAuthenticationCredentials;
        }

        /// <summary>
        /// The guid of the registration
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// RegisteredTypes
        /// </summary>
        public string[] RegisteredTypes { get; set; }


        /// <summary>
        /// Callback url
        /// </summary>
        public string CallbackUrl { get; set; }

        /// <summary>
        /// In minutes. How long the xmEvvovik backend buffers the information of an entity after a change
        /// </summary>
        public int RetentionTimeInMinutes { get; set; }
        
        /// <summary>
        /// last time we tried to make a synchron call back
        /// </summary>
        public DateTime? LastSyncAttempt { get; set; }

        /// <summary>
        /// time when the last successful synchron call back happened
        /// </summary>
        public DateTime? LastSucceededSync { get; set; }

        /// <summary>
        /// The buffersize of the registered callback
        /// </summary>
        public int BufferSize { get; set; }

        /// <summary>
        /// The timeout for making sync call
        /// </summary>
        public int TimeoutPerCall { get; set; }

        /// <summary>
        /// If this flag is true the backend will send regular notifications even if no entities were modified.
        /// Currently only supported for synchronous callbacks
        /// </summary>
        public bool SendEmptyNotificationAsHeartbeat { get; set; }

        /// <summary>
        /// Timestamp for handling timeouts
        /// </summary>
        public DateTime RegistrationTimestamp { get; set; }

        /// <summary>
        /// Shows that the connection is active, this is set to true when the connection
        /// is registered and should be rewritten by the client
        /// </summary>
        public bool KeepAlive { get; set; }

        /// <summary>
        /// This enum indicates the way the backend should authenticate itself on the client.
        /// </summary>
        public CallbackAuthenticationMethod AuthenticationMethod { get; set; }

        /// <summary>
        /// These credentials have to be sent as secured string to the client to authenticate the callback
        /// </summary>
        public string SecuredAuthenticationCredentials { get; set; }

        /// <summary>
        /// [ms] This parameter determines the maximum time between two notifications in the case no buffer overrun is happening. Currently only valid if notifications are enabled.
        /// </summary>
        public int NotificationIntervalInMsec { get; set; }
    }
}
