using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Plugins.MetalArtifactReduction.Common;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace Evvovik.DataProcessing.Plugins.MetalArtifactReduction.MetalReinsert
{
    [System.Obsolete]
    [DPComponent(ComponentType = typeof(MARMaskGate), ReqVersion = 1)]
    public class MARMaskGate : BasicDPComponent<VoxelMaskData>, ICorrector
    {
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);

            // Signals readiness only once base initialization has completed.
            OnInitialized();
        }

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            if (dataObject is VoxelMaskData)
            {
                Logger.Debug("Forward VoxelMaskData");

                ForwardDataObject(dataObject);

                // A single mask is treated as the whole task, so each forwarded mask reports full
                // progress.
                OnProgress(1);
            }

            // Every input is omitted here (VoxelMaskData is no IDPDataObject, so nothing is released
            // after the forward); objects that are not VoxelMaskData are neither forwarded nor counted toward progress.
            return FilterDataObjectResultType.OMIT_OBJECT;
        }

        protected override void TaskComplete(VoxelMaskData argument)
        {
            // Still reports full progress so that, if this runs anyway, progress does not stay
            // incomplete.
            Logger.Warn("TaskComplete should never be called");

            OnProgress(1);
        }
    }
}
