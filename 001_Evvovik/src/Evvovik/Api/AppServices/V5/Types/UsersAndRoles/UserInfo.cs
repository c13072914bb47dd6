using System;

namespace Evvovik.Api.AppServices.V5.Types.UsersAndRoles
{
    /// <summary>
    /// Contains the data for a user object that is returned from the UsersAndRolesService.
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// Contains the place holder for the first name of the user.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Contains the place holder for the last name of the user.
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// Contains all Roles that are assigned to the user.
        /// </summary>
        public RoleInfo[] Roles { get; set; }

        /// <summary>
        /// Contains the guid that is global assigned to the user.
        /// </summary>
        public Guid Guid { get; set; }
    }
}
