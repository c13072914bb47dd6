namespace Evvovik.Api.AppServices.V5.Types.EntitySynchronisation
{
   using System;
   using System.Collections.Generic;
   using System.Linq;

   /// <summary>A entity notification for callback notifications.</summary>
   public class EntityNotification
   {
      private readonly bool _bufferOverflow;
      private readonly DateTime _notificationTimestampUtc;
      private readonly Guid _sessionId;
      private readonly EntityContainer[] _entities;

      /// <summary>
      /// A new timestamp is taken at construction, so two notifications built from the same
      /// entities still differ in NotificationTimestampUtc.
      /// </summary>
      public EntityNotification(IEnumerable<EntityContainer> entities, Guid sessionId, bool bufferOverflow)
      {
         // A null sequence leaves Entities null rather than empty; otherwise the sequence is
         // copied to an array once, so later changes to a source collection do not show here.
         _entities = entities?.ToArray();
         _sessionId = sessionId;
         _bufferOverflow = bufferOverflow;
         // The timestamp marks when this object was built, not when any contained entity changed.
         _notificationTimestampUtc = DateTime.UtcNow;
      }

      /// <summary>Gets a value if the buffer on the server exceeds the limit of buffered entries.</summary>
      /// <value><c>true</c> if [buffer overflow]; otherwise, <c>false</c>.</value>
      /// <remarks>
      ///   <para>If true, the client has to check/compare the whole dataset in its cache to determine any changes.</para>
      ///   <para>If false, the client has to process the transfered entity ids.</para>
      /// </remarks>
      public bool BufferOverflow => _bufferOverflow;

      /// <summary>Gets the notification timestamp UTC when the notification has been sent.</summary>
      /// <value>The notification timestamp UTC.</value>
      public DateTime NotificationTimestampUtc => _notificationTimestampUtc;

      /// <summary>Gets the session identifier.</summary>
      /// <value>The session identifier.</value>
      public Guid SessionId => _sessionId;

      /// <summary>Gets the entities that have been changed in the time window between the last and the current notification.</summary>
      /// <value>The entities.</value>
      public EntityContainer[] Entities => _entities;
   }
}
