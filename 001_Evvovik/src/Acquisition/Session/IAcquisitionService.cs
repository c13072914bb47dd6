/*
 * Declares an acquisition session contract with a flag, IsInitialized, that callers can both read
 * and set; Initialize runs synchronously, while AddData and StopAsync return Tasks.
 */
using System;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.Order;
using Evvovik.Acquisition.Common.DataStorage;

namespace Acquisition.Session
{
    public interface IAcquisitionService
    {
        void Initialize(AcqSrvOrder order, IDataContainer data, DeviceProgram program, IProgress<int> progress);

        Task AddData(DataPackage package);

        Task StopAsync();
        bool IsInitialized { get; set; }
    }
}
