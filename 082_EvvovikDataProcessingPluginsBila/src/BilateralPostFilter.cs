/*
 * Applies a bilateral filter in place to float volumes moving through a processing pipeline and
 * passes every other object on unchanged. Initialize reads the filter parameters from the XML
 * configuration and creates the wrapper. Each float volume is then locked, handed to the wrapper
 * with those parameters, and forwarded. FinishAction releases the GPU lock and disposes the
 * wrapper.
 */
using System.Xml.Linq;

using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.BilateralPostFilter.Wrapper;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.Logging;
using Evvovik.DataProcessing.Tools.Translation;

namespace Evvovik.DataProcessing.Plugins.BilateralPostFilter
{
    [DPComponent(ComponentType = typeof(BilateralPostFilter), ReqVersion = 1, OverwritesInput = true, UseGpu = GPU_OPTIONS.Optional)]
    public class BilateralPostFilter : BasicDPComponentTQ, IPostFilter
    {
        private BilateralPostFilterParameter _params;
        private BilateralPostFilterWrapper _compWrapper;

        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData, -1, 1000);

            this._params = this.DeserializeParams<BilateralPostFilterParameter>(xmlConfig, true);
            this._compWrapper = new BilateralPostFilterWrapper();

            // Readiness is signalled only after the parameters and wrapper exist, since
            // ProcessDataObjectAction uses both.
            this.OnInitialized();
        }

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            if (dataObject is IVolume<float>)
                return FilterDataObjectResultType.PROCESSOBJECT;

            return FilterDataObjectResultType.FORWARD;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            // The cast relies on FilterDataObject sending only IVolume<float> objects here; any
            // other object would leave volume null.
            IVolume<float> volume = dataObject as IVolume<float>;

            // The accessor is disposed before forwarding, so this component's access to the pixels
            // ends before the volume moves downstream.
            using (IPixelAccessor<float> volumeAccessor = volume.Lock())
                this._compWrapper.ProcessVolume(volumeAccessor, this._params);

            ForwardDataObject(volume);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                MiscStaticTools.SafeDispose(ref this._compWrapper);
            }

            base.Dispose(disposing);
        }

        protected override void FinishAction()
        {
            base.ReleaseGPULock();
            MiscStaticTools.SafeDispose(ref this._compWrapper);
        }
    }
}
