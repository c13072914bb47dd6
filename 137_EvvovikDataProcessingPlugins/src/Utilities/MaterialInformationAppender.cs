using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace Evvovik.DataProcessing.Plugins.Utilities
{
    /// <summary>
    /// Appends Voxel information to all streaming volumes
    /// </summary>
    [DPComponent(ComponentType = typeof(MaterialInformationAppender), ReqVersion = 1, OverwritesInput = true)]
    public class MaterialInformationAppender : BasicDPComponentTQ, IPostFilter
    {
        /// <summary>
        /// Index returned by SetMetaData; volumes carry only this index, not the XML itself.
        /// </summary>
        private int _materialIndex;

        private const string _materialKey = "materialinformation";

        private MaterialInformationAppenderParameter _params;

        #region DPComponent

        /// <summary>
        /// Initializes the plugin
        /// </summary>
        /// <param name="name">Component's Configuration name</param>
        /// <param name="xmlConfig">Xml Configuration Element</param>
        /// <param name="globalMetaData">Global Configuration Store for Plugins</param>
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);

            // Here true is passed to DeserializeParams, unlike Gate's false; the following lines
            // use _params without a null check.
            _params = DeserializeParams<MaterialInformationAppenderParameter>(xmlConfig, true);

            // The material is stored once, as XML text, when the component is initialized.
            var materialInformationXml = XmlHelper<MaterialInformation>.SerializeToXmlElement(_params.Material).ToString();
            _materialIndex = SetMetaData(_materialKey, materialInformationXml);

            OnInitialized();
        }

        /// <summary>
        /// Filters out all DataObjects that are relevant for this Component
        /// </summary>
        /// <param name="dataObject">Current DPDataObject</param>
        /// <returns>FilterDataObjectResultType</returns>
        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // Only ushort volumes are revised; all other objects are forwarded unchanged.
            if (dataObject is IVolume<ushort>)
            {
                return FilterDataObjectResultType.PROCESSOBJECT;
            }
            else
            {
                return FilterDataObjectResultType.FORWARD;
            }
        }

        /// <summary>
        /// Initializes the component.
        /// </summary>
        /// <param name="dataObject">Dataobject that should be processed.</param>
        /// <returns>
        /// Returns true, if the object should be processed (InitAction is called), otherwise false (ProcessDataObjectAction is called).
        /// </returns>
        protected override bool InitAction(object dataObject)
        {
            Logger.Info("MaterialInformation:");
            Logger.Info("StructureOffset: {0}", _params.Material.StructureOffset);

            return true;
        }

        /// <summary>
        /// Processes DataObjects
        /// </summary>
        /// <param name="dataObject">current DataObject</param>
        protected override void ProcessDataObjectAction(object dataObject)
        {
            // The as-cast relies on FilterDataObject sending only IVolume<ushort> to this path.
            // Any other object here would make volume null and throw on the next line.
            var volume = dataObject as IVolume<ushort>;
            // Tagging changes the incoming volume in place, which matches OverwritesInput = true.
            volume.SetMetaDataIndex(_materialKey, _materialIndex);
            ForwardDataObject(volume);
        }

        #endregion DPComponent
    }
}
