namespace Evvovik.Api.AppServices.Latest.Types.EntitySynchronisation
{
    /// <summary>
    /// Constructor defaults are 60 minutes retention, 3000 ms interval and 64 entities, which match
    /// the fallbacks RegisteredCallback applies.
    /// </summary>
    public class RegisterCallbackRequest
    {
        /// <summary>
        /// <see cref="RegisterCallbackRequest"/> is an object to handle registration information and capabilities
        /// </summary>
        /// <param name="callbackUrl">the URL of the client's callback function</param>
        /// <param name="entityTypes">An array of types which changes should be signaled to the client</param>
        /// <param name="retentionTime">[min] this value represents the time for how long the xmEvvovik buffers the modified entities</param>
        /// <param name="notificationIntervalInMsec">[ms] This parameter determines the maximum time between two notifications in the case no buffer overrun is happening</param>
        /// <param name="bufferSize">The size of the queue in number of entities</param>
        /// <param name="sendEmptyNotificationAsHeartbeat">If this flag is true the backend will send regular notifications even if no entities were modified</param>
        /// <param name="authenticationMethod">This indicates the way the backend should authenticate itself on the client</param>
        /// <param name="authenticationCredentials">These credentials have to be sent as secured string to the client to authenticate the callback</param>
        public RegisterCallbackRequest(string callbackUrl, string[] entityTypes, int? retentionTime = 60, int? notificationIntervalInMsec = 3000, int? bufferSize = 64, bool sendEmptyNotificationAsHeartbeat = true, CallbackAuthenticationMethod authenticationMethod = CallbackAuthenticationMethod.None, string authenticationCredentials = null)
        {
            CallbackUrl = callbackUrl;
            EntityTypes = entityTypes;
            // Values are stored unclamped and may be null; the limits are applied only when a
            // RegisteredCallback is built from them.
            RetentionTime = retentionTime;
            BufferSize = bufferSize;
            NotificationIntervalInMsec = notificationIntervalInMsec;
            SendEmptyNotificationAsHeartbeat = sendEmptyNotificationAsHeartbeat;
            AuthenticationMethod = authenticationMethod;
            AuthenticationCredentials = authenticationCredentials;
        }

        /// <summary>
        /// The buffersize of the registered callback
        /// </summary>
        public int? BufferSize { get; set; }

        /// <summary>
        /// [ms] This parameter determines the maximum time between two notifications in the case no buffer overrun is happening. Currently only valid if notifications are enabled.
        /// </summary>
        public int? NotificationIntervalInMsec { get; set; }

        /// <summary>
        /// The url of the client's callback function
        /// </summary>
        public string CallbackUrl { get; }

        /// <summary>
        /// This enum indicates the way the backend should authenticate itself on the client.
        /// </summary>
        public CallbackAuthenticationMethod AuthenticationMethod { get; }

        /// <summary>
        /// These credentials have to be sent as secured string to the client to authenticate the callback
        /// </summary>
        public string AuthenticationCredentials { get; }

        /// <summary>
        /// The time in minutes for how long the xmEvvovik buffers the modified entities
        /// </summary>
        public int? RetentionTime { get; }

        /// <summary>
        /// An array of types which changes should be signaled to this callback.
        /// </summary>
        public string[] EntityTypes { get; }

        /// <summary>
        /// If this flag is true the backend will send regular notifications even if no entities were modified.
        /// Currently only supported for synchronous callbacks
        /// </summary>
        public bool SendEmptyNotificationAsHeartbeat { get; }
    }
}
