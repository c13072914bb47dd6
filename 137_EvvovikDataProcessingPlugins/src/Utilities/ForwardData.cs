/*
 * Pass-through component that forwards each data object it processes without changing it and takes
 * no parameters. Initialize only runs the base setup and signals that it is ready.
 */
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;

namespace Evvovik.DataProcessing.Plugins.Utilities
{
    [DPComponent(OverwritesInput = false, ComponentType = typeof(ForwardData), ReqVersion = 1)]
    public class ForwardData : BasicDPComponentTQ, IExtractor
    {
        public override void Initialize(string name, XElement xmlConfig, Tools.DPMetaDataStorage.DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);
            OnInitialized();
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            ForwardDataObject(dataObject);
        }
    }
}
