using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DeviceManager.API.V1.Common.Modularity;
using Evvovik.DeviceManager.API.V1.Xray.QualityCheckStandards;

namespace Evvovik.DeviceManager.Internal.XrayServicesModule.QualityChecks
{
    /// <summary>
    /// Knows the standards that the plugins registered with RegisterQualityCheckStandard. They are read from
    /// the container on first use, after every module has registered its types.
    /// </summary>
    public class QualityCheckStandardRegistrar : IQualityCheckStandardRegistrar
    {
        private readonly Lazy<List<IQualityCheckStandard>> _standards;

        public QualityCheckStandardRegistrar(IIoCContainer container)
        {
            _standards = new Lazy<List<IQualityCheckStandard>>(() => container.ResolveAll<IQualityCheckStandard>().ToList());
        }

        public IEnumerable<IQualityCheckStandard> QualityCheckStandards => _standards.Value;

        public IQualityCheckStandard GetQualityCheckStandardById(Guid id)
        {
            return _standards.Value.FirstOrDefault(standard => standard.Id == id);
        }

        public IEnumerable<IQualityCheckStandard> GetQualityCheckStandardForDeviceType(string deviceType)
        {
            return _standards.Value.Where(standard => standard.DeviceTypes != null && standard.DeviceTypes.Contains(deviceType)).ToList();
        }
    }
}
