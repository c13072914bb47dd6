namespace Evvovik.Api.AppServices.V5.Types.EntitySynchronisation
{
   /// <summary>Request to register for entity changes callback notifications.</summary>
   public class RegisterCallbackRequest
   {
      /// <summary>
      /// Only these two fields are writable after construction; everything else in the request is
      /// fixed by the constructor.
      /// </summary>
      private int? _bufferSize;
      private int? _notificationIntervalInMsec;
      private readonly string _callbackUrl;
      private readonly CallbackAuthenticationMethod _authenticationMethod;
      private readonly string _authenticationCredentials;
      /// <summary>
      /// Nullable so a caller can pass null explicitly and omit the value; the default of 60
      /// applies only when the argument is left out.
      /// </summary>
      private readonly int? _retentionTime;
      private readonly string[] _entityTypes;
      /// <summary>
      /// Defaults to true in the constructor, so heartbeats are sent unless a caller opts out.
      /// </summary>
      private readonly bool _sendEmptyNotificationAsHeartbeat;

      /// <summary>Initializes a new instance of the <see cref="RegisterCallbackRequest" /> class.</summary>
      /// <param name="callbackUrl">The callback URL.</param>
      /// <param name="entityTypes">The entity types.</param>
      /// <param name="retentionTime">The retention time.</param>
      /// <param name="notificationIntervalInMsec">The notification interval in MSEC.</param>
      /// <param name="bufferSize">Size of the buffer.</param>
      /// <param name="sendEmptyNotificationAsHeartbeat">if set to <c>true</c> [send empty notification as heartbeat].</param>
      /// <param name="authenticationMethod">The authentication method.</param>
      /// <param name="authenticationCredentials">The authentication credentials.</param>
      public RegisterCallbackRequest(string callbackUrl,
         string[] entityTypes,
         int? retentionTime = 60,
         int? notificationIntervalInMsec = 3000,
         int? bufferSize = 64,
         bool sendEmptyNotificationAsHeartbeat = true,
         CallbackAuthenticationMethod authenticationMethod = CallbackAuthenticationMethod.None, string authenticationCredentials = null)
      {
         // No argument is validated: a null or malformed URL, null entity types, or zero or
         // negative sizes and intervals are stored as given.
         _callbackUrl = callbackUrl;
         _entityTypes = entityTypes;
         _retentionTime = retentionTime;
         // Set through the properties so later changes follow the same path as the constructor;
         // the default of 64 entries and 3000 ms apply only when the arguments are omitted.
         BufferSize = bufferSize;
         NotificationIntervalInMsec = notificationIntervalInMsec;
         _sendEmptyNotificationAsHeartbeat = sendEmptyNotificationAsHeartbeat;
         // Credentials default to null together with method None; nothing here checks that a
         // method other than None comes with credentials.
         _authenticationMethod = authenticationMethod;
         _authenticationCredentials = authenticationCredentials;
      }

      /// <summary>
      ///   Gets or sets the size of the buffer of notification changes. Bufferable items are limited. The buffer is
      ///   fifo.
      /// </summary>
      /// <value>The size of the buffer.</value>
      public int? BufferSize
      {
         get => _bufferSize;
         set => _bufferSize = value;
      }

      /// <summary>Gets or sets the notification interval in MSEC. The smaller the number, the more upto date the notifications are.</summary>
      /// <value>The notification interval in MSEC.</value>
      public int? NotificationIntervalInMsec {
         get => _notificationIntervalInMsec;
         set => _notificationIntervalInMsec = value;
      }
      /// <summary>The callback url is a valid Http or Https url/endpoint.</summary>
      /// <example>
      ///   <code>http://localhost:8080/</code>
      /// </example>
      public string CallbackUrl => _callbackUrl;

      /// <summary>
      ///   Gets a value how the system should authenticate itself to the callback endpoint and may
      ///   send credentials to authenticate.
      /// </summary>
      /// <value>The authentication method.</value>
      public CallbackAuthenticationMethod AuthenticationMethod => _authenticationMethod;

      /// <summary>Gets the authentication credentials are used in relation to <see cref="AuthenticationMethod" />.</summary>
      /// <value>The authentication credentials.</value>
      public string AuthenticationCredentials => _authenticationCredentials;

      /// <summary>
      ///   Gets the amount of seconds the callback expires if not refreshed. 0 means never
      ///   expires. Delete it manually instead.
      /// </summary>
      /// <value>The retention time.</value>
      public int? RetentionTime => _retentionTime;

      /// <summary>Gets the the list of entity types to be notified for.</summary>
      /// <value>The entity types.</value>
      public string[] EntityTypes => _entityTypes;
      /// <summary>Gets a value if a notification with no data should be sent in expected notification intervals as heartbeat notification.</summary>
      /// <value>The send empty notification as heartbeat.</value>
      public bool SendEmptyNotificationAsHeartbeat => _sendEmptyNotificationAsHeartbeat;
   }
}
