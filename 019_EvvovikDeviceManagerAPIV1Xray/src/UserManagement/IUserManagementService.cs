/*
 * Service contract with a single asynchronous call, GetUserInfos, which returns user records as an
 * IList.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Evvovik.DeviceManager.API.V1.Xray.Types.UsersAndRoles;

namespace Evvovik.DeviceManager.API.V1.Xray.UserManagement
{
    public interface IUserManagementService
    {
        Task<IList<UserInfo>> GetUserInfos();
    }
}
