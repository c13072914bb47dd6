/*
 * Collects one 16-bit image per run and forwards it, wrapped with recording metadata, as an
 * NGPreProComponentInput. The image arrives either as an image object or as a raw byte buffer with
 * an "IM" header. Initialize reads the UsePanMode flag from the XML config. FilterDataObject
 * decides which objects reach ProcessDataObjectAction, which stores the decoded image in a shared
 * field. FinishAction then requires exactly one processed job before building the output. In
 * non-pan mode, dose, termination state and kV/mA come from the recording begin/end metadata; in
 * both modes the raw begin/end blobs are re-serialized and embedded as XML.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.NGPrePro;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.IMGHandler;
using Evvovik.DataProcessing.Tools.RCUCommon;
// ReSharper disable ImplicitlyCapturedClosure

namespace Evvovik.DataProcessing.Plugins.CephImageBuilder
{

    #region XmlCephImageBuilderParameter

    /// <summary>
    /// Parameter for CephImageBuilder Plugin
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Reliability", "CA2007:ConsiderCallingConfigureAwaitOnTheAwaitedTask", Justification = "No await here")]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Because of instantiating in generic deserialize method")]
    [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Type used during serialisation process")]
    [XmlRoot(ElementName = "Params")]
    public class XmlImageBuilderParameter
    {
        public XmlImageBuilderParameter()
        {
            // False selects the branch in CreateComponentInput that reads dose and exposure values
            // from the recording metadata.
            UsePanMode = false;
        }
        /// <summary>
        /// When true, the output is flagged IsPanImage and the dose, termination-state and kV/mA
        /// values are not filled in.
        /// </summary>
        public bool UsePanMode { get; set; }
    }
    #endregion //XmlCephImageBuilderParameter

    [DPComponent(ComponentType = typeof(XmlImageBuilder), ReqVersion = 1, OverwritesInput = true)]
    [SuppressMessage("Microsoft.Reliability", "CA2007:ConsiderCallingConfigureAwaitOnTheAwaitedTask", Justification = "No await here")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Decision already made earlier.")]
    public class XmlImageBuilder: BasicDPComponentTQ, ICorrector
    {
        #region Fields

        /// <summary>
        /// Set in Initialize; CreateComponentInput dereferences it, so Initialize must run before
        /// FinishAction.
        /// </summary>
        private XmlImageBuilderParameter _params;
        /// <summary>
        /// Each processed object replaces this reference, including with null when a byte buffer
        /// fails to decode; FinishAction reads only the last value.
        /// </summary>
        private IImage<ushort> _inputImage;
        #endregion // Fields

        #region Methods: Public

        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);
          
            // The parameters must be in place before OnInitialized signals that the component is
            // ready.
            _params = DeserializeParams<XmlImageBuilderParameter>(xmlConfig, true);

            Logger.Debug("Initialize({0}) UsePanMode={1}", name, _params.UsePanMode);
       
            base.OnInitialized();
           
        }   
        #endregion //Methods: Public

        #region Methods: Protected
        // ReSharper disable RedundantNameQualifier

        protected override BasicDPComponent.FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // This runs before the type test below, so a gap image is omitted rather than
            // processed.
            if (dataObject is OPGImage<ushort> && ((OPGImage<ushort>)dataObject).IsGapImage)
            {
                Logger.Info("ProcessDataObject: GapImage (OPGImage) received. Ignored.");
                return FilterDataObjectResultType.OMIT_OBJECT;
            }

            // Only byte buffers and 16-bit images reach ProcessDataObjectAction; every other type
            // is passed on unchanged.
            if (dataObject is byte[] || dataObject is IImage<UInt16>)
            {
                return FilterDataObjectResultType.PROCESSOBJECT;
            }
        
            return FilterDataObjectResultType.FORWARD;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            var inputImage = dataObject as Base.Interfaces.IImage<UInt16>;

            // if data object is i.e. byte[] and not a IImage<ushort>
            if (null == inputImage)
            {
                // FilterDataObject admits only byte[] and IImage<ushort>, so anything that is not
                // an image here is the byte buffer.
                var  bufferArray =  (dataObject as byte[]);         
                try
                {
                    // Returns null for a buffer with a bad header; that null is stored below, and
                    // FinishAction later reports it as missing image data.
                    inputImage = GetImageFromByteArray(bufferArray);
                }
                catch (FileNotFoundException e)
                {
                    Logger.Error("GetImageFromByteArray failed with FileNotFoundException \"{0}\"", e);
                    // Rethrown after logging so the failure still reaches the caller.
                    throw;
                }             
            }

            Interlocked.Exchange(ref _inputImage, inputImage);
            // Only half progress is reported here, because building and forwarding the output
            // happens in FinishAction.
            base.OnProgress(0.5);
        }

        protected override void FinishAction()
        {
            // Exactly one image is expected per run: zero or several processed jobs raise an
            // error and nothing is forwarded.
            if ((null == _inputImage) || (TaskQ.JobsProcessed != 1))
            {
                base.OnError(new DataProcessingException("no image data or more than 1"), LogLevel.ERROR,
                    GetTranslator().GENERAL_INTERNALERROR);
                return;
            }

            // A null result means CreateComponentInput has already reported the error, so nothing
            // is forwarded.
            var image =  CreateComponentInput(_inputImage);

            if (null != image)
            {
                ForwardDataObject(image);
            }
        }
        #endregion //Methods: Protected

        #region Methods: private

        /// <summary>
        /// Parses the blob as XML into a DataSet, with DTDs ignored and no resolver, then writes it
        /// back out. A null blob yields an empty string. A parse failure logs, reports an error and
        /// also yields an empty string, so the caller's template still gets an empty element.
        /// </summary>
        private string ConvertBlobToStringWithXmlValidation(byte[] array)
        {
            try
            {
              
                if (array == null)
                {
                    return string.Empty;
                }

                var dataSet = new DataSet();

              
                using (MemoryStream memstr = new MemoryStream(array))
                using (XmlReader reader = XmlReader.Create(memstr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                {
                    dataSet.ReadXml(reader);
                }
                
                using (StringWriter stringWriter = new StringWriter())
                {
                    dataSet.WriteXml(stringWriter);
                    return stringWriter.ToString();

                }
            }
            catch (Exception ex)
            {
                Logger.Error("Invalid DataBlob, cannot Convert to XML (imgBegin or imgEnd)");
                base.OnError(ex, LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);                
            }
            return string.Empty;
        }

        /// <summary>
        /// Accepts only buffers whose first two bytes are the characters 'I' and 'M'. Shorter or
        /// mismatched buffers return null. Exceptions from IMGImage construction or loading
        /// propagate to the caller.
        /// </summary>
        private IImage<UInt16> GetImageFromByteArray(byte[] buf)
        {
            IMGImage inputImage = null;
            // Kept outside the try so the finally block can log the size; if buf is null, the
            // Length access throws and the size stays 0.
            long bufLength = 0;
            
            try 
            {
                bufLength = buf.Length;
                Logger.Debug("GetImageFromByteArray buf size = {0}", bufLength);

                // Check for correct header
                if ((buf.Length < 2) || 
                    ((char)buf[0] != 'I') ||
                    ((char)buf[1] != 'M'))
                {
                    if (buf.Length < 2)
                    {
                        Logger.Warn("GetImageFromByteArray IMG format error. Too small. buf size = {0}", (long)buf.Length);
                    }
                    else
                    {
                        Logger.Warn("GetImageFromByteArray: IMG format error. Not an IMGHeader (found {0}, {1}).", buf[0], buf[1]);
                    }
                    return null;
                }

                inputImage = new IMGImage(buf);
                inputImage.LoadImage();
                inputImage.Index++;
            }
            finally
            {
                // Runs on the header-rejection return and on any exception, so every path that
                // ends without an image reports an error.
                if (inputImage == null)
                {
                    string msg = Logger.Format("Error: no input image or Format error. Size of data in queue={0}", bufLength);
                    base.OnError(new DataProcessingException(msg), LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
                }
            }       
            return inputImage;
        }

        /// <summary>
        /// Builds the downstream input from the image and the recording begin/end metadata. Any
        /// exception is reported as an error and turns into a null return.
        /// </summary>
        private NGPreProComponentInput CreateComponentInput(IImage<ushort> inputImage)
        {
            try
            {
                var recEnd = this.GetRecordingEnd();
                var recBegin = this.GetRecordingBeginV2();

                var componentInput = new NGPreProComponentInput();

                // only available in CEPH mode
                if (!_params.UsePanMode)
                {
                    if (recEnd != null)
                    {                 
                        // A size mismatch is only logged; the image is still used as-is.
                        if (((int)recEnd.Image.NoOfColums != inputImage.Width) || ((int)recEnd.Image.NoOfRows != inputImage.Height))
                        {
                            Logger.Warn("ProcessDataObject: NoOfColums x NoOfRows mismatch, image: {0}x{1}, metadata: {2}x{3}",
                                    inputImage.Width, inputImage.Height, (int)recEnd.Image.NoOfColums, (int)recEnd.Image.NoOfRows);
                        }

                        // The long dose-area product is narrowed to int.
                        componentInput.DoseAreaProduct = (int)recEnd.Dose.DoseAreaProductLong;
                        // even if TerminationState is not TP_STATE_OK, we report the DAP to assess the metric
                        componentInput.IsTerminationStateOk = (recEnd.Dose.TerminationState == P2K_TAKE_TERMINATION_STATE.P2K_TERMINATION_OK);
                    }
                    else
                    {
                        // Without end metadata the run counts as not terminated OK, and
                        // DoseAreaProduct keeps its default.
                        componentInput.IsTerminationStateOk = false;
                    }

                    Logger.Info("ReadDoseAreaProduct: {0} uGy*cm*cm", componentInput.DoseAreaProduct);

                    // Metadata stores kV and mA scaled by 100, e.g. KV 8500 becomes 85.0 kV and MA
                    // 1000 becomes 10.0 mA.
                    componentInput.ExposurekV = recBegin.Image.KV / 100f;
                    componentInput.ExposuremA = recBegin.Image.MA / 100f;

                    Logger.Info("ReadImageKVMA: {0}kV, {1}mA",
                        componentInput.ExposurekV, componentInput.ExposuremA);
                }

                // The raw blobs are fetched in both modes, so the XML is always attached.
                var msgBeginBytes = this.GetRecordingBeginV2Blob();
                var msgEndBytes = this.GetRecordingEndBlob();

                // Produces e.g. <ImgData><ImgBegin>…</ImgBegin><ImgEnd></ImgEnd></ImgData> when
                // the end blob is missing or invalid.
                componentInput.Xml = String.Format("<ImgData><ImgBegin>{0}</ImgBegin><ImgEnd>{1}</ImgEnd></ImgData>",
                        ConvertBlobToStringWithXmlValidation(msgBeginBytes), ConvertBlobToStringWithXmlValidation(msgEndBytes));

                componentInput.Image = inputImage;

                componentInput.IsPanImage = _params.UsePanMode;

                return componentInput;
            }
            catch (Exception ex)
            {
                // Logged at Info level, but reported to the base class as an error before null is
                // returned.
                Logger.Info("CreateComponentInput: \"{0}\"", ex);
                base.OnError(ex, LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);        
            }
            return null;
        }
        #endregion
    }
}
