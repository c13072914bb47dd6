/*
 * Builds the reconstruction and storage blocks of a processing chain, with one branch for each
 * entry in DpConfig.TdiOutput. The constructor stores its arguments and derives ProgramType once
 * from RecordingBegin.Image. That value picks the pre-processing output type and the chain name.
 * CreateReconstructionSteps loops over the outputs and gives each one a name prefix. It calls
 * CreateReconstructionWithOutput, which puts an NGPrePro block ahead of the blocks from the
 * three-argument CreateStorageSteps. The static ResolveDefaultTdiOutput helpers replace Default
 * omega and DICOM settings in TdiInformation values.
 */
using System.Collections.Generic;
using System.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.NGPrePro;
using Evvovik.DataProcessing.Plugins.OmegaPostFilter;
using Evvovik.DataProcessing.Tools.ChainConfig;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;

namespace Evvovik.DataProcessing.Tools.ChainConfigCreator
{
    public class DPRecoConfig_CEPH : IDPRecoConfig
    {
        public DPRecoConfig_CEPH(RecordingBeginV2 recordingBegin, DataProcessingConfiguration dpconfig, SystemOptions sysOpts)
        {
            DpConfig = dpconfig;
            RecordingBegin = recordingBegin;
            SystemOptions = sysOpts;
            // Computed once here; CreateReconstructionWithOutput and GetChainNameRecoPart both
            // read this stored value.
            ProgramType = ConfigCreatorCommon.IdentifyProgram(RecordingBegin.Image);
        }

        public DataProcessingConfiguration DpConfig { get; }
        public RecordingBeginV2 RecordingBegin { get; }
        public SystemOptions SystemOptions { get; }
        public ProgramType ProgramType { get; }

        /// <summary>
        /// Post-processing adds nothing for this configuration beyond a no-op block.
        /// </summary>
        public IChainBlock CreatePostProcessingSteps() { return ConfigCreatorCommon.CreateNoOpBlock(); }

        public IChainBlock CreateReconstructionSteps()
        {
            var volPreProStep = ConfigCreatorCommon.CreateNoOpBlock();

            // Holds one chain per configured output. An empty TdiOutput leaves the list empty, and
            // the no-op block gets no chains.
            var chains = new List<IChainBlock>();
            int outputDifferentiator = 0;
            foreach (var tdiOutputInfo in DpConfig.TdiOutput)
            {
                // The prefix keeps block names of different outputs apart. With three outputs the
                // prefixes are "", "B1" and "B2", giving names such as "CephPrePro",
                // "B1CephPrePro" and "B2CephPrePro".
                var localPrefix = outputDifferentiator >= 1 ? "B" + outputDifferentiator : "";

                chains.Add(CreateReconstructionWithOutput(localPrefix, tdiOutputInfo));
                ++outputDifferentiator;
            }

            return volPreProStep
                .AppendLeafs(chains, chains.All(c => c.IsLeaf));
        }

        private IChainBlock CreateReconstructionWithOutput(string localPrefix, TdiInformation tdiOutputInfo)
        {
            // TIF_IMAGE is the fallback for every program type except ZOOM, which uses
            // VOLUME_COMPLETE, and PA, which uses Volume32Bit.
            DataObjectResultType preProOutType = DataObjectResultType.TIF_IMAGE;
            switch (ProgramType)
            {
                case ProgramType.ZOOM:
                    preProOutType = DataObjectResultType.VOLUME_COMPLETE;
                    break;
                case ProgramType.PA:
                    preProOutType = DataObjectResultType.Volume32Bit;
                    break;
            }


            // The constructor flag is true for every omega mode other than LinearSample.
            var cephPreProParams = new NGPreProParameter(tdiOutputInfo.OmegaMode != OmegaMode.LinearSample);
            IChainBlock cephPreProStep = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<NGPreProParameter, Plugins.NGPrePro.NGPrePro>(localPrefix + "CephPrePro", cephPreProParams));

            var storageSteps = CreateStorageSteps(localPrefix, preProOutType, tdiOutputInfo);

            return cephPreProStep
                .AppendLeafs(storageSteps, true);
        }

        public IList<IChainBlock> CreateStorageSteps() { return null; }

        /// <summary>
        /// Always starts with a metadata sink. An optional TIFF writer for the pre-processing
        /// output follows, then either the image container sink alone or an omega post-filter
        /// leading to its own TIFF writer and that sink.
        /// </summary>
        public IList<IChainBlock> CreateStorageSteps(string localPrefix, DataObjectResultType preProOutType, TdiInformation tdiOutputInfo)
        {
            List<IChainBlock> steps = new List<IChainBlock>();

            IChainBlock metaBlock = ConfigCreatorCommon.CreateMetaDataSink(localPrefix + "Ceph", DataObjectResultType.MetaSensorInformation);
            steps.Add(metaBlock);

            // The pre-processing TIFF is skipped only when CorrOutputMode is Projections and the
            // omega mode is not LinearSample. For example, Projections with Pan writes no
            // "CephPrePro" TIFF, while Projections with LinearSample still writes one.
            if (DpConfig.CorrOutputMode != CorrOutputMode.Projections || tdiOutputInfo.OmegaMode == OmegaMode.LinearSample)
            {
                IChainBlock tiffWriterBlock = ConfigCreatorCommon.CreateTiffWriterBlock(localPrefix + "CephPrePro", preProOutType, null);
                steps.Add(tiffWriterBlock);
            }

            IChainBlock sinkBlock = ConfigCreatorCommon.CreateImageContainerDataSink(localPrefix + "Ceph");

            // In LinearSample mode no omega filter runs, and the sink takes the data directly.
            if (tdiOutputInfo.OmegaMode == OmegaMode.LinearSample)
                steps.Add(sinkBlock);
            else
            {
                DataObjectResultType outType = DataObjectResultType.Volume32Bit;
                OmegaPostFilterParameter.OmegaParamType paramType = OmegaPostFilterParameter.OmegaParamType.CEPH;
                // LinearPan switches to the Volume2D32Bit output and CEPH_APKP parameters. Every
                // other non-LinearSample mode keeps Volume32Bit with CEPH.
                if (tdiOutputInfo.OmegaMode == OmegaMode.LinearPan)
                {
                    outType = DataObjectResultType.Volume2D32Bit;
                    paramType = OmegaPostFilterParameter.OmegaParamType.CEPH_APKP;
                }

                var omegaPostProParams = new OmegaPostFilterParameter(paramType);
                IChainBlock omegaPostProcBlock = new ChainBlock(ConfigCreatorCommon.CreateComponentConfig<OmegaPostFilterParameter, Plugins.OmegaPostFilter.OmegaPostFilter>(localPrefix + "CephOmega", omegaPostProParams));

                IChainBlock ephenPostProTiffWr = ConfigCreatorCommon.CreateTiffWriterBlock(localPrefix + "Ceph", outType, null);

                // The omega block becomes the parent of both its TIFF writer and the shared image
                // container sink.
                omegaPostProcBlock = omegaPostProcBlock.AppendLeafs(new[] {ephenPostProTiffWr, sinkBlock}, true);
                steps.Add(omegaPostProcBlock);
            }

            return steps;
        }
        /// <summary>
        /// ZOOM gives "Adjust" and Apkp gives "APKP". Every other program type, Ceph included,
        /// gives "Ceph".
        /// </summary>
        public string GetChainNameRecoPart()
        {
            switch (ProgramType)
            {
                case ProgramType.ZOOM: return "Adjust";
                case ProgramType.Apkp: return "APKP";
                default: return "Ceph";
            }
        }
        public IEnumerable<string> GetChainNameAdditionalParts() { return Enumerable.Empty<string>(); }

        /// <summary>
        /// Only Apkp maps to LinearPan and only Ceph maps to Pan. The listed sample programs and
        /// any unlisted type fall back to LinearSample.
        /// </summary>
        public static OmegaMode ResolveDefaultOmega(ProgramType progType)
        {
            switch (progType)
            {
                case ProgramType.ZOOM:
                case ProgramType.NNO:
                case ProgramType.QuickDGA:
                case ProgramType.PA:
                    return OmegaMode.LinearSample;
                case ProgramType.Apkp:
                    return OmegaMode.LinearPan;
                case ProgramType.Ceph:
                    return OmegaMode.Pan;
                default:
                    return OmegaMode.LinearSample;
            }
        }

        /// <summary>
        /// Only fields still set to Default are replaced; explicit omega and DICOM choices pass
        /// through unchanged. For example, an input with OmegaMode Default for an Apkp recording
        /// comes back as LinearPan.
        /// </summary>
        public static TdiInformation ResolveDefaultTdiOutput(TdiInformation input, RecordingBeginV2 recordingBegin)
        {
            var progType = ConfigCreatorCommon.IdentifyProgram(recordingBegin.Image);
            var ret = input;
            if (ret.OmegaMode == OmegaMode.Default)
                ret.OmegaMode = ResolveDefaultOmega(progType);

            if (ret.CreateDICOM == DicomMode.Default)
                ret.CreateDICOM = DicomMode.DicomPixel_16_ByteFmt;

            return ret;
        }

        /// <summary>
        /// Returns one resolved entry per configured output, in order. When no output is
        /// configured, it returns a single entry resolved from default(TdiInformation), so the list
        /// is never empty.
        /// </summary>
        public static List<TdiInformation> ResolveDefaultTdiOutput(DataProcessingConfiguration dpconfig, RecordingBeginV2 recordingBegin)
        {
            var ret = new List<TdiInformation>();
            if (dpconfig.TdiOutput.Any())
            {
                for (int i = 0; i < dpconfig.TdiOutput.Count; ++i)
                {
                    ret.Add(ResolveDefaultTdiOutput(dpconfig.TdiOutput[i], recordingBegin));
                }
            }
            else
            {
                ret.Add(ResolveDefaultTdiOutput(default(TdiInformation), recordingBegin));
            }
            return ret;
        }
    }
}
