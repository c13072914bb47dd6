namespace Evvovik.DeviceManager.API.V1.Xray.Types.UsersAndRoles
{
    /// <summary>
    /// Unknown is declared last, so default(RoleInfo) is Doctor, not Unknown.
    /// </summary>
    public enum RoleInfo
    {
        /// <summary>
        /// The user has the role of a doctor
        /// </summary>
        Doctor,

        /// <summary>
        /// The user has the role of a dental assistant.
        /// </summary>
        DentalAssistant,

        /// <summary>
        /// The user has the role of a radiology tech.
        /// </summary>
        RadiologyTech,

        /// <summary>
        /// The role could not be extracted from the underlying system.
        /// Should be handled gracefully.
        /// </summary>
        Unknown
    }
}
