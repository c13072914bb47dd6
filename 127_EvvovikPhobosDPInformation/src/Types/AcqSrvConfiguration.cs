using System;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.Acquisition.Common.Defines.Order.OrderParams;

namespace Evvovik.Phobos.DPInformation.Types
{
    /// <summary>
    /// Exposure and processing settings handed to the acquisition server for one quality check.
    /// </summary>
    [Serializable]
    public class AcqSrvConfiguration
    {
        /// <summary>
        /// The serialized quality check definition, written into the data container.
        /// </summary>
        public QualityCheckInputFile SerializedQualityCheckType { get; set; }

        public DeviceProgram DeviceProgram { get; set; }

        public DataProcessingConfiguration DPConfig { get; set; }

        public bool DoDataProcessing { get; set; }

        /// <summary>
        /// Whether the phantom evaluation (DPEvaluation) runs on the result.
        /// </summary>
        public bool DoDPEval { get; set; }
    }
}
