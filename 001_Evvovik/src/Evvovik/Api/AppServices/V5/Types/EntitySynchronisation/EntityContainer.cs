namespace Evvovik.Api.AppServices.V5.Types.EntitySynchronisation
{
   using System;

   /// <summary>A class holding the information to one entity.</summary>
   public class EntityContainer
   {
      /// <summary>
      /// All four fields are readonly and set only in the constructor, so an instance cannot change
      /// after creation.
      /// </summary>
      private readonly DateTime _timeStampUtc;
      private readonly Guid _guid;
      private readonly string _typeString;
      private readonly ChangeOperationType _changeOperation;

      /// <summary>A class holding the information to one entity.</summary>
      /// <param name="guid">The <see cref="Guid" /> identifying the entity that has been changed.</param>
      /// <param name="typeString">
      ///   <remarks>
      ///     The type of the entity that has been changed like
      ///     <code>Evvovik.Entities.Acquisition.AcquisitionConfiguration</code>
      ///   </remarks>
      /// </param>
      /// <param name="changeOperation">The <see cref="ChangeOperationType" /> to the entity.</param>
      /// <param name="timeStampUtc">The time the entity change occurred (UTC).</param>
      public EntityContainer(Guid guid, string typeString, ChangeOperationType changeOperation, DateTime timeStampUtc)
      {
         // Arguments are stored as given: typeString may be null or empty and timeStampUtc is not
         // converted, so a caller passing a local time keeps that kind.
         _guid = guid;
         // The type is kept as a plain string rather than a Type, so it never needs to be loaded
         // to be compared or sent.
         _typeString = typeString;
         _timeStampUtc = timeStampUtc;
         _changeOperation = changeOperation;
      }

      /// <summary>Gets the time the entity change occurred (UTC).</summary>
      /// <value>The timestamp.</value>
      public DateTime TimeStampUtc => _timeStampUtc;

      /// <summary>Gets the <see cref="Guid" /> identifying the entity.</summary>
      /// <value>The guid.</value>
      public Guid Guid => _guid;

      /// <summary>
      ///   Gets the type of the entity changed like
      ///   <code>Evvovik.Entities.Acquisition.AcquisitionConfiguration</code>
      /// </summary>
      /// <value>The type of the entity.</value>
      public string TypeString => _typeString;

      /// <summary>Gets the change operation.</summary>
      /// <value>The change operation.</value>
      public ChangeOperationType ChangeOperation => _changeOperation;
   }
}
