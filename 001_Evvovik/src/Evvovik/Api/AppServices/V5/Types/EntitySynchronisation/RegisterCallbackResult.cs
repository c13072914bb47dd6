namespace Evvovik.Api.AppServices.V5.Types.EntitySynchronisation
{
   using System;

   /// <summary>Result of a <see cref="RegisterCallbackRequest" />.</summary>
   public class RegisterCallbackResult
   {
      /// <summary>
      /// Only the success flag and the interval are mutable, so they can be adjusted after the
      /// result is built.
      /// </summary>
      private bool _registrationSucceeded;
      private readonly string _reason;
      private readonly string _callbackUrl;
      private readonly Guid _guid;
      private readonly string[] _registeredTypes;
      private readonly bool _sendEmptyNotificationAsHeartbeat;
      /// <summary>
      /// Non-nullable, unlike the request's interval, so a result always reports a concrete value,
      /// 0 if unset.
      /// </summary>
      private int _notificationIntervalInMsec;

      /// <summary>
      /// Arguments are stored without checks; on failure guid may be Guid.Empty and reason carries
      /// the failure text instead of a registration identifier.
      /// </summary>
      public RegisterCallbackResult(Guid guid, string callbackUrl, string[] registeredTypes, int notificationIntervalInMsec, bool sendEmptyNotificationAsHeartbeat, bool registrationSucceeded, string reason)
      {
         _guid = guid;
         _callbackUrl = callbackUrl;
         // The array is stored by reference, so changes the caller makes to it afterwards show
         // through RegisteredTypes.
         _registeredTypes = registeredTypes;
         NotificationIntervalInMsec = notificationIntervalInMsec;
         _sendEmptyNotificationAsHeartbeat = sendEmptyNotificationAsHeartbeat;
         RegistrationSucceeded = registrationSucceeded;
         _reason = reason;
      }

      /// <summary>Gets a value indicating whether [registration succeeded].</summary>
      /// <value><c>true</c> if [registration succeeded]; otherwise, <c>false</c>.</value>
      public bool RegistrationSucceeded {
         get => _registrationSucceeded;
         set => _registrationSucceeded = value;
      }

      /// <summary>
      ///   Gets the reason if the registration has not succeeded why it failed. Else it's the
      ///   identifier of the registration needed to remove the registration upon request.
      /// </summary>
      /// <value>The reason.</value>
      public string Reason => _reason;

      /// <summary>Gets the callback URL that has been provided.</summary>
      /// <value>The callback URL.</value>
      public string CallbackUrl => _callbackUrl;

      /// <summary>Gets the <see cref="Guid" /> of the registration if registration succeeded.</summary>
      /// <value>The unique identifier.</value>
      public Guid Guid => _guid;

      /// <summary>Gets the registered types.</summary>
      /// <value>The registered types.</value>
      public string[] RegisteredTypes => _registeredTypes;

      /// <summary>Gets a value indicating whether [send empty notification as heartbeat].</summary>
      /// <value><c>true</c> if [send empty notification as heartbeat]; otherwise, <c>false</c>.</value>
      public bool SendEmptyNotificationAsHeartbeat => _sendEmptyNotificationAsHeartbeat;

      /// <summary>Gets or sets the notification interval in MSEC.</summary>
      /// <value>The notification interval in MSEC.</value>
      public int NotificationIntervalInMsec {
         get => _notificationIntervalInMsec;
         set => _notificationIntervalInMsec = value;
      }
   }
}
