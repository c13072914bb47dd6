/*
 * End point that hands every received object to DataAvailable subscribers and reports one unit of
 * progress for each. Each object is tagged as an OPG image, a byte array or unknown. Completion is
 * signalled only after all inputs have reported data complete.
 */
using System;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.Utilities
{
    [DPComponent(ReqVersion = 1, ComponentType = typeof(EchoDataSink), OverwritesInput = false)]
    public class EchoDataSink : BasicDPComponent, IDataSink
    {
        public override void DataComplete(IDPComponent caller)
        {
            if (IncrementDataCompleteAndCheckAllCompleted())
            {
                OnDataCompleted();
            }
        }

        public override void Initialize(string name, XElement xmlConfig, Tools.DPMetaDataStorage.DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);

            OnInitialized();
        }

        public override void ProcessDataObject(IDPComponent caller, object dataObject)
        {
            var dorType = DataObjectResultType.UNKNOWN;
            // Only IOPGImage of ushort or float gets the image tag; any other element type falls
            // through to UNKNOWN.
            if (dataObject is IOPGImage<ushort> || dataObject is IOPGImage<float>)
            {
                dorType = DataObjectResultType.IMAGE_OPG;
            }
            else if (dataObject is byte[])
            {
                dorType = DataObjectResultType.BYTE_ARRAY;
            }

            // Objects of every type are raised here, unknown ones included, and none is forwarded
            // further.
            OnDataAvailable(dataObject, dorType);

            OnProgress(1);
        }

        public override void Release()
        {
            OnReleased();
        }

        public override void Stop()
        {
            OnStopped();
        }

        /// <summary>
        /// Explicit interface implementation that routes IDataSink subscriptions to the base class
        /// event, so both expose a single handler list.
        /// </summary>
        event EventHandler<DataAvailableEventArguments> IDataSink.DataAvailable
        {
            add { base.DataAvailable += value; }
            remove { base.DataAvailable -= value; }
        }
    }
}
