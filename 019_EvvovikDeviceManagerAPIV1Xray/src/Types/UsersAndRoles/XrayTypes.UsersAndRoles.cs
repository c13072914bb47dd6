/*
 * User identity with first and last names, a Guid and an array of RoleInfo entries.
 */
namespace Evvovik.DeviceManager.API.V1.Xray.Types.UsersAndRoles
{
    public class UserInfo
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }

        public RoleInfo[] Roles { get; set; }
        public System.Guid Guid { get; set; }
    }
}
