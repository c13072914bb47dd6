using System;
using System.ComponentModel.DataAnnotations;

namespace Evvovik.Api.AppServices.V4.Types.UsersAndRoles
{
    /// <summary>
    /// User identity as carried by the service interface. The Guid identifies the user, not the
    /// names. Roles is an array with no default, so it stays null unless it is set or supplied.
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// The first name of the user
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// The lastname of the user
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// The user's roles
        /// </summary>
        public RoleInfo[] Roles { get; set; }

        /// <summary>
        /// The unique ID of the user
        /// </summary>
        public Guid Guid { get; set; }
    }
}
