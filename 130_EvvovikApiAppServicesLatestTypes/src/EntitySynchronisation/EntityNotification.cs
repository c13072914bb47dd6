using System;
using System.Collections.Generic;
using System.Linq;

namespace Evvovik.Api.AppServices.Latest.Types.EntitySynchronisation
{
    /// <summary>
    /// Immutable notification payload; the receiving side can use SessionId to tell registrations
    /// apart and SequenceNumber to order notifications.
    /// </summary>
    public class EntityNotification
    {
        /// <summary>
        /// an <see cref="EntityNotification"/> is the payload which will be send by the xmyEvvovik database.
        /// It contains information like: all ids of changed entities, overflow of buffer and sessionId
        /// </summary>
        /// <param name="entities">An Enumerable of <see cref="EntityContainer"/></param>
        /// <param name="sessionId">A Guid which belongs to a notification-registration</param>
        /// <param name="bufferOverflow">This flag is set to true when on XmyEvvovik more entities were modified than the buffer can handle</param>
        /// <param name="sequenceNr">The sequence number of the notification</param>
        public EntityNotification(IEnumerable<EntityContainer> entities, Guid sessionId, bool bufferOverflow, int sequenceNr)
        {
            // Copies the sequence into an array so later changes to the source do not leak in; a
            // null sequence stays null rather than becoming empty.
            Entities = entities?.ToArray();
            SessionId = sessionId;
            SequenceNumber = sequenceNr;
            BufferOverflow = bufferOverflow;
            // Taken when the object is built, not when it is sent, so it can precede the actual
            // delivery time.
            NotificationTimestampUtc = DateTime.UtcNow;
        }

        /// <summary>
        /// Returns in which case the notification with a buffer overflow was sent.
        /// </summary>
        public bool BufferOverflow { get; }

        /// <summary>
        /// The timestamp of the notification in UTC
        /// </summary>
        public DateTime NotificationTimestampUtc { get; }

        /// <summary>
        /// Returns the sendings notification-Session
        /// </summary>
        public Guid SessionId { get; }

        /// <summary>
        /// Returns an <see cref="Array"/> of <see cref="EntityContainer"/>
        /// </summary>
        public EntityContainer[] Entities { get; }

        /// <summary>
        /// The sequence number of this notification.
        /// </summary>
        public int SequenceNumber { get; }
    }
}
