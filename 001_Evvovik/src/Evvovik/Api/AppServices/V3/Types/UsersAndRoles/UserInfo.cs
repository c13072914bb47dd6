/*
 * Holds a user's first and last name, the assigned RoleInfo entries and a Guid identifier as plain
 * get/set properties. PatientInfo uses this same type for its attending doctor.
 */
#nullable enable

using System;

namespace Evvovik.Api.AppServices.V3.Types.UsersAndRoles
{
    /// <summary>
    ///     Information of a user.
    /// </summary>
    public class UserInfo
    {
        #region Fields

        private string? _firstName;
        private string? _lastName;
        /// <summary>
        /// Null and an empty array are separate states, and nothing here converts one to the other.
        /// </summary>
        private RoleInfo[]? _roles;
        /// <summary>
        /// Starts as Guid.Empty, since the constructor leaves every field at its default.
        /// </summary>
        private Guid _guid;

        #endregion

        #region Properties

        public string? FirstName
        {
            get => _firstName;
            set => _firstName = value;
        }

        public string? LastName
        {
            get => _lastName;
            set => _lastName = value;
        }

        public RoleInfo[]? Roles
        {
            get => _roles;
            set => _roles = value;
        }

        public Guid Guid
        {
            get => _guid;
            set => _guid = value;
        }

        #endregion


        #region Constructor

        public UserInfo()
        {
        }

        #endregion
    }
}
