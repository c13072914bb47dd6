/*
 * A subscription record for a callback URL and the type names it receives, with timing, queue and
 * authentication settings. The full constructor fills defaults for missing values and clamps
 * limits, stamps the registration time in UTC and sets KeepAlive to true. The parameterless
 * constructor sets nothing itself, so only the field initializers apply: retention 60, buffer 64,
 * and the other values at their language defaults. Every property is a plain read and write of its
 * field, with no checks.
 */
namespace Evvovik.Api.AppServices.Latest.Types.EntitySynchronisation
{
    public class RegisteredCallback
    {
        private System.Guid guid;
        private string[] registeredTypes;
        private string callbackUrl;
        /// <summary>
        /// The constructors never set these two, so both start null until a sync is recorded.
        /// </summary>
        private System.Nullable<System.DateTime> lastSyncAttempt;
        private System.Nullable<System.DateTime> lastSucceededSync;
        /// <summary>
        /// Default for the parameterless path; the full constructor always overwrites it.
        /// </summary>
        private int retentionTimeInMinutes = 60;
        /// <summary>
        /// Neither constructor sets this, so it stays 0 unless a caller assigns it.
        /// </summary>
        private int timeoutPerCall;
        private int bufferSize = 64;
        private bool sendEmptyNotificationAsHeartbeat;
        private System.DateTime registrationTimestamp;
        private bool keepAlive;
        private CallbackAuthenticationMethod authenticationMethod;
        private string securedAuthenticationCredentials;
        /// <summary>
        /// No initializer, so the parameterless constructor leaves it at 0, not the 3000 the full
        /// constructor uses.
        /// </summary>
        private int notificationIntervalInMsec;

        public RegisteredCallback()
        {
        }

        /// <summary>
        /// The three nullable parameters treat null as "use the default"; the optional
        /// authentication arguments default to None with no credentials.
        /// </summary>
        public RegisteredCallback(
                    System.Guid guid, 
                    string callbackUrl, 
                    string[] registeredTypes, 
                    bool sendEmptyNotificationAsHeartbeat, 
                    System.Nullable<int> retentionTimeInMinutes, 
                    System.Nullable<int> notificationIntervalInMsec, 
                    System.Nullable<int> maxQueueLength, 
                    CallbackAuthenticationMethod authenticationMethod = CallbackAuthenticationMethod.None, 
                    string securedAuthenticationCredentials = null)
        {
            this.Guid = guid;
            this.RegisteredTypes = registeredTypes;
            this.CallbackUrl = callbackUrl;
            this.SendEmptyNotificationAsHeartbeat = sendEmptyNotificationAsHeartbeat;
            // Null becomes 60, and anything below 1 is raised to 1: 0 gives 1, 30 stays 30.
            this.RetentionTimeInMinutes = System.Math.Max(1, retentionTimeInMinutes ?? 60);
            // Null becomes 3000 ms, and values below 100 are raised to 100: 50 gives 100, 5000
            // stays 5000.
            this.NotificationIntervalInMsec = System.Math.Max(100, notificationIntervalInMsec ?? 3000);
            // This cap works only from above: null gives 64, 5000 gives 1024, and 200 stays 200.
            this.BufferSize = System.Math.Min(1024, maxQueueLength ?? 64);
            // Taken in UTC when the object is built, not when the callback is stored or used.
            this.RegistrationTimestamp = System.DateTime.UtcNow;
            // Every registration made through this constructor starts with KeepAlive set to true.
            this.KeepAlive = true;
            this.AuthenticationMethod = authenticationMethod;
            this.SecuredAuthenticationCredentials = securedAuthenticationCredentials;
        }

        public System.Guid Guid
        {
            get
            {
                return this.guid;
            }

            set
            {
                this.guid = value;
            }
        }

        public string[] RegisteredTypes
        {
            get
            {
                return this.registeredTypes;
            }

            set
            {
                this.registeredTypes = value;
            }
        }

        public string CallbackUrl
        {
            get
            {
                return this.callbackUrl;
            }

            set
            {
                this.callbackUrl = value;
            }
        }

        public System.Nullable<System.DateTime> LastSyncAttempt
        {
            get
            {
                return this.lastSyncAttempt;
            }

            set
            {
                this.lastSyncAttempt = value;
            }
        }

        public System.Nullable<System.DateTime> LastSucceededSync
        {
            get
            {
                return this.lastSucceededSync;
            }

            set
            {
                this.lastSucceededSync = value;
            }
        }

        /// <summary>
        /// The setter does no clamping, so values set after construction skip the minimum of 1.
        /// </summary>
        public int RetentionTimeInMinutes
        {
            get
            {
                return this.retentionTimeInMinutes;
            }

            set
            {
                this.retentionTimeInMinutes = value;
            }
        }

        public int TimeoutPerCall
        {
            get
            {
                return this.timeoutPerCall;
            }

            set
            {
                this.timeoutPerCall = value;
            }
        }

        /// <summary>
        /// Like the other setters, this stores any value, including ones above the 1024 cap the
        /// constructor applies.
        /// </summary>
        public int BufferSize
        {
            get
            {
                return this.bufferSize;
            }

            set
            {
                this.bufferSize = value;
            }
        }

        public bool SendEmptyNotificationAsHeartbeat
        {
            get
            {
                return this.sendEmptyNotificationAsHeartbeat;
            }

            set
            {
                this.sendEmptyNotificationAsHeartbeat = value;
            }
        }

        public System.DateTime RegistrationTimestamp
        {
            get
            {
                return this.registrationTimestamp;
            }

            set
            {
                this.registrationTimestamp = value;
            }
        }

        public bool KeepAlive
        {
            get
            {
                return this.keepAlive;
            }

            set
            {
                this.keepAlive = value;
            }
        }

        public CallbackAuthenticationMethod AuthenticationMethod
        {
            get
            {
                return this.authenticationMethod;
            }

            set
            {
                this.authenticationMethod = value;
            }
        }

        /// <summary>
        /// Stored exactly as passed; nothing here transforms or checks it against
        /// AuthenticationMethod.
        /// </summary>
        public string SecuredAuthenticationCredentials
        {
            get
            {
                return this.securedAuthenticationCredentials;
            }

            set
            {
                this.securedAuthenticationCredentials = value;
            }
        }

        public int NotificationIntervalInMsec
        {
            get
            {
                return this.notificationIntervalInMsec;
            }

            set
            {
                this.notificationIntervalInMsec = value;
            }
        }
    }
}
