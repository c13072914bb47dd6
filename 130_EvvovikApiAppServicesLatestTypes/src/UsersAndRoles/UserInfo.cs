/*
 * Identifies a user by names and guid and lists the user's roles.
 */
using System;

namespace Evvovik.Api.AppServices.Latest.Types.UsersAndRoles
{
    public class UserInfo
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public RoleInfo[] Roles { get; set; }
        public Guid Guid { get; set; }
    }
}
