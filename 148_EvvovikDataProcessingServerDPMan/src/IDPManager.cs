/*
 * Declares the server entry point that takes an order, accepts raw data packages or data objects,
 * and moves through data completion, release and stop. Initialize, Release and Stop return tasks,
 * while Reset, ReleaseBlocking and the processing calls are synchronous. It exposes its chain
 * builder, global metadata, resource checker and language manager.
 */
using System.Threading.Tasks;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace Evvovik.DataProcessing.Server.DPManager
{
    public interface IDPManager 
    {

        #region Properties
        DPMetaDataStorage GlobalMetaData { get; }
        IDPChainBuilder ChainBuilder { get; }
        bool ImageReorderActive { get; set; }
        bool WaitForDeviceProgram { get; set; }
        IDPRessourceChecker RessourceChecker { get; }
        string BaseDirectory { get; set; }
        IDPLanguageManager LanguageManager { get; }
        #endregion

        #region Methods
        Task Initialize(IDPOrder order);
        void Reset(IDPOrder order);
        void ProcessDataPackage(byte[] dataPackage, PackageType type, string fileName);
        void ProcessDataObject(IDPDataObject dataObject);
        IDPStatusHandler GetStatusHandler();
        void DataComplete();
        void Acknowledge(string fileName);
        void ReleaseBlocking();
        Task Release();
        Task Stop();
        void SetPrerequisite(byte[] dataPackage, PackageType type, string fileName);
        #endregion


    }
}
