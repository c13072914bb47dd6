namespace Evvovik.Api.AppServices.Latest.Types.UsersAndRoles
{
    /// <summary>
    /// Implicit ordinals put Doctor at 0, so an unset role reads as Doctor rather than Unknown.
    /// </summary>
    public enum RoleInfo
    {
        /// <summary>
        /// The doctor user is a doctor.
        /// </summary>
        Doctor,

        /// <summary>
        /// A dental assistant (no doctor)
        /// </summary>
        DentalAssistant,

        /// <summary>
        /// A medical scientist specialized in technical radiology.
        /// </summary>
        RadiologyTech,

        /// <summary>
        /// No role. Machine user.
        /// </summary>
        Unknown
    }
}
