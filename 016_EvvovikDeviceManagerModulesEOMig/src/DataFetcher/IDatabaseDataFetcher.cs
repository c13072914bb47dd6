/*
 * Interface IDataBaseDataFetcher: an asynchronous source that returns a list of DeviceInfo records
 * through GetData.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.DataFetcher
{
    internal interface IDataBaseDataFetcher
    {
        Task<List<DeviceInfo>> GetData();
    }
}
