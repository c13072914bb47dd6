/*
 * Exporter contract configured by an AcqSrvOrder, taking any object through AddData, with ClearAll
 * and ExportData as separate steps and a publicly settable IsInitialized.
 */
using System.Security.Cryptography.X509Certificates;
using Evvovik.Acquisition.Common.Defines.Order;

namespace Evvovik.Acquisition.Common.Defines.Interfaces
{
    public interface IDataExporter
    {
        bool IsInitialized { get; set; }

        void Initialize(AcqSrvOrder order);
        void ClearAll();
        void AddData(object data);
        void ExportData();        
    }
}
