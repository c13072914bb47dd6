using System;

namespace Evvovik.Api.AppServices.Latest.Types.EntitySynchronisation
{
    /// <summary>
    /// Single entity change for sessions supported from 4.0.0.0
    /// </summary>
    public class EntityContainer
    {
        /// <summary>
        /// All four values are fixed at construction and exposed through getter-only properties, so
        /// a container cannot change after it is built. TypeString is stored without any check and
        /// may be null.
        /// </summary>
        public EntityContainer(Guid guid, string typeString, ChangeOperationType changeOperation, DateTime timeStampUtc)
        {
            // TimeStampUtc is stored exactly as given; no conversion to UTC happens here, so the
            // caller must already pass a UTC value.
            TimeStampUtc = timeStampUtc;
            Guid = guid;
            TypeString = typeString;
            ChangeOperation = changeOperation;
        }

        /// <summary>
        /// Timestamp of original database change
        /// </summary>
        public DateTime TimeStampUtc { get; }

        /// <summary>
        /// The Guid of the entity
        /// </summary>
        public Guid Guid { get; }

        /// <summary>
        /// The type of the entity
        /// </summary>
        public string TypeString { get; }

        /// <summary>
        /// The type of entity changed (add/delete/change)
        /// </summary>
        public ChangeOperationType ChangeOperation { get; }
    }
}
