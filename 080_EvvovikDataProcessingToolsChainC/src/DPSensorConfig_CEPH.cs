/*
 * Supplies the sensor-side blocks of a processing chain. These are a reorder block built from
 * XmlImageBuilder with pan mode off, optional dark and x-ray projection outputs, and one metadata
 * sink named "CephParams" for projection information. The constructor only stores its arguments,
 * and each Create method builds new blocks from them on every call.
 */
using System.Collections.Generic;
using System.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.CephImageBuilder;
using Evvovik.DataProcessing.Tools.ChainConfig;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;

namespace Evvovik.DataProcessing.Tools.ChainConfigCreator
{
    public class DPSensorConfig_CEPH : IDPSensorConfig
    {
        public DPSensorConfig_CEPH(RecordingBeginV2 recordingBegin, DataProcessingConfiguration dpconfig, SystemOptions systemOptions)
        {
            DpConfig = dpconfig;
            RecordingBegin = recordingBegin;
            SystemOptions = systemOptions;
        }
        public DataProcessingConfiguration DpConfig { get; }
        public RecordingBeginV2 RecordingBegin { get; }
        public SystemOptions SystemOptions { get; }

        /// <summary>
        /// Storage is always a single metadata sink, whatever the recording or configuration.
        /// </summary>
        public IList<IChainBlock> CreateImageStorageSteps()
        {
            IChainBlock imageParameterStorage = ConfigCreatorCommon.CreateMetaDataSink("CephParams", DataObjectResultType.MetaProjectionInformation);

            return new List<IChainBlock>() { imageParameterStorage };
        }

        /// <summary>
        /// Starts from a no-op block so that a null ProjectionOutput, or one without dark or x-ray
        /// frames, still yields a valid chain. Dark outputs are appended before x-ray outputs.
        /// </summary>
        public IChainBlock CreateProcessingSteps()
        {
            IChainBlock ret = ConfigCreatorCommon.CreateNoOpBlock();

            if (DpConfig.ProjectionOutput != null)
            {
                // The Any check means an output group is added only when at least one entry has
                // the matching frame type.
                if (DpConfig.ProjectionOutput.Any(projInfo => projInfo.FrameType == FrameType.FT_DARK))
                {
                    ret = ret.AppendLeafs(ConfigCreatorCommon.CreateProjectionOutputs("darkOut", DpConfig.ProjectionOutput.Where(projInfo => projInfo.FrameType == FrameType.FT_DARK)));
                }

                if (DpConfig.ProjectionOutput.Any(projInfo => projInfo.FrameType == FrameType.FT_XRAY))
                {
                    ret = ret.AppendLeafs(ConfigCreatorCommon.CreateProjectionOutputs("xrayOut", DpConfig.ProjectionOutput.Where(projInfo => projInfo.FrameType == FrameType.FT_XRAY)));
                }
            }

            return ret;
        }

        public IChainBlock CreateReorderSteps()
        {
            // Pan mode is switched off explicitly for this sensor's image builder.
            var cephParams = new XmlImageBuilderParameter() { UsePanMode = false };
            return new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<XmlImageBuilderParameter, XmlImageBuilder>("CephImageBuilder", cephParams));
        }

        public string GetChainNameSensorPart() { return "Ceph"; }

        public IEnumerable<string> GetChainNameAdditionalParts() { return Enumerable.Empty<string>(); }
    }
}
