using System;
using System.Diagnostics;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using System.Xml.Linq;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.Logging;

namespace Evvovik.DataProcessing.Plugins.DenoiserPostFilter
{
    //specify the component for which this plugin is defined for
    [DPComponent(ComponentType = typeof(DenoiserPostFilter),
        ReqVersion = 1 /* Version of the component's interface this plugin implements */,
        OverwritesInput = true)]
    public class DenoiserPostFilter : BasicDPComponentTQ, IPostFilter
    {
        /// <summary>
        /// Set only in Initialize.
        /// </summary>
        private string _nativeParams;

        // The native denoiser component to use
        private DenoiserPostFilterWrapper _compWrapper;

        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);

            // Doesn't really need initialization - object created won't be used until
            // we have an actual volume
            _compWrapper = new DenoiserPostFilterWrapper();

            // The whole XML element, including its outer tag, is passed as a string to the native
            // denoiser on every call.
            _nativeParams = xmlConfig.ToString();

            OnInitialized();
        }

        /// <summary>
        /// Both FinishAction and Dispose release the wrapper, so DisposeMembers can run twice and
        /// relies on SafeDispose tolerating a second call.
        /// </summary>
        protected override void FinishAction()
        {
            DisposeMembers();
        }

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            if (!(dataObject is IVolume<float>)) return FilterDataObjectResultType.OMIT_OBJECT;
            return FilterDataObjectResultType.PROCESSOBJECT;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            // FilterDataObject vetoes anything that is not IVolume<float>, so this cast is
            // expected never to yield null here.
            var volume = dataObject as IVolume<float>;

            Logger.Info("Received IVolume<float> for processing");

            // In place filtering
            using (var pixelAccessor = volume.Lock())
            {
                // Success is reported through the return value rather than an exception, so a
                // failed denoise only logs a warning and the volume is still forwarded unchanged.
                if (!_compWrapper.Process(pixelAccessor, volume, _nativeParams))
                    Logger.Warn("Cannot process volume");
            }

            //send the volume object to our successor
            ForwardDataObject(volume);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeMembers();
            }

            base.Dispose(disposing);
        }
        private void DisposeMembers()
        {
            MiscStaticTools.SafeDispose(ref _compWrapper);
        }
    }
}
