using System;
using System.Collections.Generic;
using System.Linq;

namespace Evvovik.Api.AppServices.Latest.Types.EntitySynchronisation
{
    /// <summary>
    /// Notification sent to registered callback clients supported from 4.0.0.0
    /// </summary>
    public class EntityNotification
    {
        /// <summary>
        /// A null entities argument leaves Entities null rather than an empty array. Callers
        /// reading Entities must handle both the null case and the zero-length case used for an
        /// empty notification.
        /// </summary>
        public EntityNotification(IEnumerable<EntityContainer> entities, Guid sessionId, bool bufferOverflow, int sequenceNr)
        {
            // ToArray takes a snapshot, so later changes to the source sequence do not alter this
            // notification. A lazy sequence is enumerated here, once, at construction.
            Entities = entities?.ToArray();
            SessionId = sessionId;
            SequenceNumber = sequenceNr;
            BufferOverflow = bufferOverflow;
            // The timestamp is taken at construction, not at send time, so it may differ from each
            // entity's TimeStampUtc.
            NotificationTimestampUtc = DateTime.UtcNow;
        }

        /// <summary>
        /// In case a buffer overflow occured, the OpenCEREC server had to store more notifications than the buffer size
        /// set in the RegisterCallbackRequest. In this case the server will remove the last elements from the buffer.
        /// If so, this variable is set to true else false.
        /// </summary>
        public bool BufferOverflow { get; }

        /// <summary>
        /// When the notification has been created. This time can deviation from the entity timestamp
        /// </summary>
        public DateTime NotificationTimestampUtc { get; }

        /// <summary>
        /// The session the notification is referring to
        /// </summary>
        public Guid SessionId { get; }

        /// <summary>
        /// The changed entities in this sended notification.
        /// </summary>
        public EntityContainer[] Entities { get; }

        /// <summary>
        /// The number of this notification. The first notification for one registration will have the number 0.
        /// Successive notifications will have increasing numbers.
        /// </summary>
        public int SequenceNumber { get; }
    }
}
