/*
 * Passes every IProjection through unchanged and reports progress from that projection's own
 * position, while any other object is dropped without forwarding or a progress update. Initialize
 * runs the base setup before signalling readiness.
 */
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace Evvovik.DataProcessing.Plugins.MetalArtifactReduction.MetalReinsert
{
    [System.Obsolete]
    [DPComponent(ComponentType = typeof(MARProjectionGate), ReqVersion = 1)]
    public class MARProjectionGate : BasicDPComponent<IProjection>, ICorrector
    {
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);

            // Readiness is signalled only after the base has read the name, configuration and
            // shared metadata.
            OnInitialized();
        }

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            if (dataObject is IProjection)
            {
                Logger.Debug("Forward IProjection");

                var projection = dataObject as IProjection;

                // Progress comes from the projection's own position, so projection 3 of 10 reports
                // 3 of 10.
                OnProgress(projection.Index, projection.Total);

                // the base passes the projection on unchanged
                return FilterDataObjectResultType.FORWARD;
            }

            // Non-projection objects are dropped without forwarding or any progress update.
            return FilterDataObjectResultType.OMIT_OBJECT;
        }

        protected override void TaskComplete(IProjection argument)
        {
            Logger.Debug("TaskComplete should never be called");

            // Reports a fixed step of 1 against the argument's total rather than its index.
            OnProgress(1, argument.Total);
        }
    }
}
