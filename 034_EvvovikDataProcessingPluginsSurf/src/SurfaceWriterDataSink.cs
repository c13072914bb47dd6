namespace Evvovik.DataProcessing.Plugins.SurfaceWriterDataSink
{
	using System;
	using System.Xml.Linq;
	using System.Xml.Serialization;
	using Evvovik.DataProcessing.Base.ComponentTypes;
	using Evvovik.DataProcessing.Base.Interfaces;
	using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

	[DPComponent(ComponentType = typeof(SurfaceWriterDataSink), ReqVersion = 1, OverwritesInput = false, AcceptImageStack = true)]
	public class SurfaceWriterDataSink : BasicDPComponentTQ, IDataSink
	{
		private SurfaceWriterDataSinkParameter _params;

		/// <inheritdoc />
		public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
		{
			base.Initialize(name, xmlConfig, globalMetaData);
			// DeserializeParams must run after base initialization; the parameter class
			// constructor sets ImageBaseName to "Surface", so the label keeps that value unless
			// the XML settings supply one.
			this._params = DeserializeParams<SurfaceWriterDataSinkParameter>(xmlConfig, true);
			this.OnInitialized();
		}

		protected override FilterDataObjectResultType FilterDataObject(object dataObject)
		{
			// Only ISurface objects are marked valid; everything else is not passed on, so
			// ProcessDataObjectAction can cast without a null check.
			return dataObject is ISurface ? FilterDataObjectResultType.PROCESSOBJECT : FilterDataObjectResultType.OMIT_OBJECT;
		}

		protected override void ProcessDataObjectAction(object dataObject)
		{
			ISurface ds = dataObject as ISurface;
			// Each surface's data is handed on as an STL surface result, labelled with the
			// configured base name.
			this.OnDataAvailable(ds.Data, DataObjectResultType.STL_SURFACE, this._params.ImageBaseName);
		}
	}

	/// <summary>
	///        Parameters for SurfaceWriterDataSink.
	/// </summary>
	[Serializable]
	[XmlRoot(ElementName = "Params")]
	public class SurfaceWriterDataSinkParameter
	{
		public SurfaceWriterDataSinkParameter()
		{
			this.ImageBaseName = "Surface";
		}

		/// <summary>
		///        Gets or sets the name of the image file to be written.
		/// </summary>
		public string ImageBaseName { get; set; }
	}
}
