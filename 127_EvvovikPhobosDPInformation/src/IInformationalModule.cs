using Evvovik.Acquisition.Common.Defines;
using Evvovik.Phobos.Common.DefinitionTypes;
using Evvovik.Phobos.DPInformation.Types;

namespace Evvovik.Phobos.DPInformation
{
    /// <summary>
    /// Tells the acquisition server how to expose and process a quality check on a device.
    /// </summary>
    public interface IInformationalModule
    {
        AcqSrvConfiguration GetExposureInformation(QualityCheckDefinition qualityCheckDefinition, Device device);
    }
}
