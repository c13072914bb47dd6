/*
 * Computes segmentation thresholds for float and ushort images and volumes as a pipeline
 * component. Initialize reads the parameters from the XML configuration and builds the wrapper, so
 * it must run before any processing. FilterDataObject picks the four supported types for
 * processing and forwards every other object. ProcessDataObjectAction locks the object and hands
 * the accessor to the wrapper with the cluster and method settings. It then forwards the object
 * and logs the thresholds or reports an error. The wrapper is disposed when the component finishes
 * or is disposed.
 */
using System;
using System.Text;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace Evvovik.DataProcessing.Plugins.Segmentation
{
    /// <summary>
    /// Calculates segmentation thresholds for images and volumes.
    /// </summary>
    [DPComponent(ComponentType = typeof(Segmentation), ReqVersion = 1, OverwritesInput = true)]
    public class Segmentation : BasicDPComponentTQ, IExtractor
    {
        #region Fields

        /// <summary>
        /// Set once in Initialize; its Cluster and Method values are read again on every processing
        /// call.
        /// </summary>
        private SegmentationParameter _parameter;

        private SegmentationWrapper _wrapper;

        #endregion

        #region IDPBase Members

        /// <summary>
        /// Inits this algorithm and sets the required parameters
        /// </summary>
        /// <param name="name">Unique DPComponent name</param>
        /// <param name="xmlConfig">XML configuration for this component</param>
        /// <param name="globalMetaData">Globally accessible meta data storage</param>
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);

            try
            {
                // Only InvalidOperationException is caught here, so any other deserialization
                // failure propagates out of Initialize.
                _parameter = XmlHelper<SegmentationParameter>.DeserializeFromXml(xmlConfig);
            }
            catch (InvalidOperationException ex)
            {
                Logger.Warn("Error during parameter deserialization Segmentation: \"{0}\" Using default.", ex);
                _parameter = new SegmentationParameter();
            }

            // The Gauss flag is fixed when the wrapper is built, while Cluster and Method are
            // passed with each call instead.
            _wrapper = new SegmentationWrapper(_parameter.ApplyGauss);

            OnInitialized();
        }

        protected override void FinishAction()
        {
            DisposeMembers();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                DisposeMembers();
            base.Dispose(disposing);
        }

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // Only float and ushort element types qualify, so images or volumes of any other type
            // are forwarded untouched.
            if (dataObject is IImage<float> ||
                dataObject is IVolume<float> ||
                dataObject is IImage<ushort> ||
                dataObject is IVolume<ushort>)
            {
                return FilterDataObjectResultType.PROCESSOBJECT;
            }
            return FilterDataObjectResultType.FORWARD;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            // Stays null if ProcessData returns null, which leads to the error report below.
            float[] result = null;
            if (dataObject is IImage<ushort>)
            {
                // The using block disposes the accessor as soon as ProcessData returns, before the
                // object is forwarded.
                using (var accessor = ((IImage<ushort>) dataObject).Lock())
                    result = _wrapper.ProcessData(accessor, _parameter.Cluster, _parameter.Method);
            }
            else if (dataObject is IImage<float>)
            {
                using (var accessor = ((IImage<float>) dataObject).Lock())
                    result = _wrapper.ProcessData(accessor, _parameter.Cluster, _parameter.Method);
            }
            else if (dataObject is IVolume<ushort>)
            {
                using (var accessor = ((IVolume<ushort>) dataObject).Lock())
                    result = _wrapper.ProcessData(accessor, _parameter.Cluster, _parameter.Method);
            }
            else if (dataObject is IVolume<float>)
            {
                using (var accessor = ((IVolume<float>) dataObject).Lock())
                    result = _wrapper.ProcessData(accessor, _parameter.Cluster, _parameter.Method);
            }

            var data = dataObject;
            // The object is forwarded before the result is checked, so it moves on even when
            // segmentation failed.
            ForwardDataObject(data);

            // Each threshold is prefixed with a colon, so a result of {12.5, 40} logs as
            // ":12.5:40", formatted in the current culture.
            if (result != null)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var res in result)
                {
                    sb.Append(":");
                    sb.Append(res);
                }

                Logger.Info("Seperated data with thresholds{0}", sb.ToString());
            }
            else
                OnError(new DataProcessingException("Segmentation failed"), LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
        }

        /// <summary>
        /// FinishAction and Dispose(true) both call this, so the wrapper can be disposed on either
        /// path.
        /// </summary>
        private void DisposeMembers()
        {
            MiscStaticTools.SafeDispose(ref _wrapper);
        }

        #endregion
    }
}
