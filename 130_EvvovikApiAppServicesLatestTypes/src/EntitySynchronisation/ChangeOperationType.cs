namespace Evvovik.Api.AppServices.Latest.Types.EntitySynchronisation
{
    /// <summary>
    /// The reason why the entity have been added to the notification
    /// </summary>
    public enum ChangeOperationType
    {
        /// <summary>
        /// This is the fallback if the server doesn't know or have no information about the exact reason
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// The entity have been created
        /// </summary>
        Created = 1,

        /// <summary>
        /// The entity have been updated
        /// </summary>
        Updated = 2,

        /// <summary>
        /// The entity have been deleted
        /// </summary>
        Deleted = 3
    }
}
