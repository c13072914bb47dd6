using System;

namespace Evvovik.Api.AppServices.Latest.Types.EntitySynchronisation
{
    /// <summary>
    /// Returns registration data to the client
    /// </summary>
    public class RegisterCallbackResult
    {
        /// <summary>
        /// Explicit backing fields are used only for the two settable properties. The other
        /// properties are getter-only and fixed once the constructor runs.
        /// </summary>
        private bool registrationSucceeded;
        private int notificationIntervalInMsec;

        /// <summary>
        /// Success and failure both use this constructor. Reason is expected to be filled only when
        /// registrationSucceeded is false, but nothing here enforces that pairing.
        /// </summary>
        public RegisterCallbackResult(
            Guid guid,
            string callbackUrl, 
            string[] registeredTypes, 
            int notificationIntervalInMsec, 
            bool sendEmptyNotificationAsHeartbeat, 
            bool registrationSucceeded, 
            string reason)
        {
            Guid = guid;
            CallbackUrl = callbackUrl;
            RegisteredTypes = registeredTypes;
            // The interval is a plain int, unlike the nullable request value, so a concrete
            // interval must be passed here. No range check is applied, so any int is stored as
            // given.
            NotificationIntervalInMsec = notificationIntervalInMsec;
            SendEmptyNotificationAsHeartbeat = sendEmptyNotificationAsHeartbeat;
            // RegistrationSucceeded stays settable after construction. If it is later set to true,
            // Reason is unchanged, because Reason has no setter.
            RegistrationSucceeded = registrationSucceeded;
            Reason = reason;
        }
        /// <summary>
        /// Shows whether registration succeeded or not. If not, the Reason property will have more information.
        /// </summary>
        public bool RegistrationSucceeded 
        { get => registrationSucceeded; set => registrationSucceeded = value; }

        /// <summary>
        /// When registration fails, this string is populated with the reason
        /// </summary>
        public string Reason { get; }

        /// <summary>
        /// The Url where notifications will be sent to
        /// </summary>
        public string CallbackUrl { get; }

        /// <summary>
        /// The Guid that was generated for this registration
        /// </summary>
        public Guid Guid { get; }

        /// <summary>
        /// The entity types for which OpenCEREC will send notifications
        /// </summary>
        public string[] RegisteredTypes { get; }

        /// <summary>
        /// Notification tick in msec
        /// </summary>
        public int NotificationIntervalInMsec { get => notificationIntervalInMsec; set => notificationIntervalInMsec = value; }

        /// <summary>
        /// Is a heartbeat message send? if no changes detected or message should only sent if changes found.
        /// </summary>
        public bool SendEmptyNotificationAsHeartbeat { get; }
    }
}
