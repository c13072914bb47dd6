/*
 * Tags data objects passing through the processing pipeline with a metadata entry whose key comes
 * from configuration. Initialize reads an ObjectTaggerParameter from the component XML.
 * FilterDataObject sends IDPDataObject instances to ProcessDataObjectAction and forwards
 * everything else. That method registers the key through SetMetaData, stores the returned index on
 * the object and forwards it.
 */
using System;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Definitions;
using System.Xml.Linq;

using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.Translation;
using Evvovik.DataProcessing.Tools.Logging;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.Utilities
{
    [DPComponent(ComponentType = typeof(ObjectTagger), ReqVersion = 1, OverwritesInput = false)]
    public class ObjectTagger : BasicDPComponentTQ, ICorrector
    {
        /// <summary>
        /// Set in Initialize and read by every ProcessDataObjectAction call.
        /// </summary>
        private ObjectTaggerParameter _parameter;

        #region IDPComponent Members
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);

            try
            {
                _parameter = XmlHelper<ObjectTaggerParameter>.DeserializeFromXml(xmlConfig);


            }
            catch (InvalidOperationException e)
            {
                // Only InvalidOperationException is caught; the fallback has a null MetaDataKey,
                // so each processed object then logs a warning and is forwarded untagged.
                Logger.Warn("Error during parameter deserialization ObjectTagger: \"{0}\" Using default.", e);
                _parameter = new ObjectTaggerParameter();
            }
            // Runs after _parameter is set on both the success and the fallback path.
            OnInitialized();
        }
        #endregion

        #region ICorrector Members
        #endregion

        #region BasicDPComponentTQ Members

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            if (dataObject is IDPDataObject)
            {
                return FilterDataObjectResultType.PROCESSOBJECT;
            }
            else
            {
                return FilterDataObjectResultType.FORWARD;
            }
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            Logger.Info("ProcessDataObjectAction()");

            // A null key skips tagging, but the object is still forwarded below.
            if (_parameter.MetaDataKey == null)
            {
                Logger.Warn("MetaDataKey is null, not setting tag!");
            }
            else
            {
                // castedData is non-null here for the objects FilterDataObject marks
                // PROCESSOBJECT, since those are exactly the IDPDataObject instances.
                IDPDataObject castedData = dataObject as IDPDataObject;

                // The returned index, not the key's value, is what gets attached to the object.
                int mdIndex = SetMetaData(_parameter.MetaDataKey, true, false);
                
                Logger.Info("Tagging object (meta data index: {0}", mdIndex);
                castedData.SetMetaDataIndex(_parameter.MetaDataKey, mdIndex);
            }

            // Runs on both branches, so a missing key never drops an object.
            ForwardDataObject(dataObject);
        }
        #endregion // BasicDPComponentTQ Members

        #region IDisposable Members
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeMembers();
            }

            base.Dispose(disposing);
        }

        #region Private Methods
        private void DisposeMembers()
        {
        }

        #endregion // Private Methods
        #endregion // IDisposable Members

    }
}
