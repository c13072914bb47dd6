using System;

namespace Evvovik.Api.AppServices.Latest.Types.EntitySynchronisation
{
    /// <summary>
    /// Unlike the request, the interval here is a plain int, so the result always carries a
    /// concrete value.
    /// </summary>
    public class RegisterCallbackResult
    {
        /// <summary>
        /// The result of a registration process.
        /// </summary>
        /// <param name="guid">The guid of the registration</param>
        /// <param name="callbackUrl">The url of the callback</param>
        /// <param name="registeredTypes">An array of types which changes are signaled to this callback.</param>
        /// <param name="notificationIntervalInMsec">[ms] This parameter determines the maximum time between two notifications in the case no buffer overrun is happening. Currently only valid if notifications are enabled.</param>
        /// <param name="sendEmptyNotificationAsHeartbeat">If this flag is true the backend will send regular notifications even if no entities were modified</param>
        /// <param name="registrationSucceeded">Indicates whether the registration succeeded or not</param>
        /// <param name="reason">Shows the reason for a registration failure</param>
        public RegisterCallbackResult(Guid guid, string callbackUrl, string[] registeredTypes
            , int notificationIntervalInMsec, bool sendEmptyNotificationAsHeartbeat, bool registrationSucceeded, string reason)
        {
            Guid = guid;
            RegisteredTypes = registeredTypes;
            CallbackUrl = callbackUrl;
            NotificationIntervalInMsec = notificationIntervalInMsec;
            SendEmptyNotificationAsHeartbeat = sendEmptyNotificationAsHeartbeat;
            RegistrationSucceeded = registrationSucceeded;
            Reason = reason;
        }

        /// <summary>
        /// Indicates whether the registration succeeded or not
        /// </summary>
        public bool RegistrationSucceeded { get; set; }

        /// <summary>
        /// Shows the reason for a registration failure
        /// </summary>
        public string Reason { get; }

        /// <summary>
        /// The url of the callback
        /// </summary>
        public string CallbackUrl { get; }

        /// <summary>
        /// The guid of the registration
        /// </summary>
        public Guid Guid { get; }

        /// <summary>
        /// An array of types which changes are signaled to this callback.
        /// </summary>
        public string[] RegisteredTypes { get; }

        /// <summary>
        /// If this flag is true the backend will send regular notifications even if no entities were modified
        /// </summary>
        public bool SendEmptyNotificationAsHeartbeat { get; }

        /// <summary>
        /// [ms] This parameter determines the maximum time between two notifications in the case no buffer overrun is happening. Currently only valid if notifications are enabled.
        /// </summary>
        public int NotificationIntervalInMsec { get; set; }
    }
}
