using System;

namespace Evvovik.Api.AppServices.Latest.Types.EntitySynchronisation
{
    /// <summary>
    /// Immutable once built: every property is get-only and set only by the constructor.
    /// </summary>
    public class EntityContainer
    {
        /// <summary>
        /// This class describes what type of entity has been modified (without detailed information about the entity). 
        /// Additional information like current data of the entity or the change kind (Create, Change, Delete, ...) can be got via the REST-API
        /// </summary>
        /// <param name="guid">The guid of the entity</param>
        /// <param name="typeString">describes the type of entity</param>
        /// <param name="changeOperation">describes what is to do with the entity</param>
        /// <param name="timeStampUtc">The timestamp of the change in UTC</param>
        public EntityContainer(Guid guid, string typeString, ChangeOperationType changeOperation, DateTime timeStampUtc)
        {
            Guid = guid;
            TypeString = typeString;
            ChangeOperation = changeOperation;
            TimeStampUtc = timeStampUtc;
        }

        /// <summary>
        /// Stored as passed; the constructor does not convert it to UTC, so the caller must supply
        /// a UTC value.
        /// </summary>
        public DateTime TimeStampUtc { get; }

        /// <summary>
        /// The guid of the entity
        /// </summary>
        public Guid Guid { get; }

        /// <summary>
        /// The type of the entity
        /// </summary>
        public string TypeString { get; }

        /// <summary>
        /// The changeOperationType of the entity
        /// </summary>
        public ChangeOperationType ChangeOperation { get; }
    }
}
