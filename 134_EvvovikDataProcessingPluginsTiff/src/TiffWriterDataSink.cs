/*
 * Turns each incoming image, or each slice of an incoming volume, into an uncompressed
 * single-strip TIFF and emits its bytes as result data, optionally also copying them to a file
 * under a target directory. Initialize reads the parameters, resolves the directory and installs a
 * process-wide tag extender so that a custom ASCII tag can carry an XML metadata block;
 * FinishAction counts instances down before undoing it. For each object, FilterDataObject admits
 * only images and volumes, and ProcessDataObjectAction dispatches on the runtime type.
 * StoreImageTiff then sets the standard tags, resolution, and recording and dose metadata, and
 * writes the pixels into a temporary stream that StoreImage copies and sends on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

using BitMiracle.LibTiff.Classic;

using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.RCUCommon;
using Evvovik.DataProcessing.Tools.SIMHandler;

namespace Evvovik.DataProcessing.Plugins.TiffWriterDataSink
{
    /// <summary>
    /// Data sink component that consumes images and volumes and produces TIFF byte arrays; results
    /// are delivered only through the DataAvailable event.
    /// </summary>
    [DPComponent(ComponentType = typeof(TiffWriterDataSink),
     ReqVersion = 1,
     OverwritesInput = false)]
    public class TiffWriterDataSink : BasicDPComponentTQ, IDataSink
    {
        #region --- TagExtender ---

        /// <summary>
        /// Custom tag id that TagExtender registers and StoreImageTiff fills with the serialized
        /// MetaData XML element.
        /// </summary>
        private const TiffTag TIFFTAG_EVVOVIK_XML = (TiffTag)65001;
        /// <summary>
        /// Number of initialized instances sharing the static extender; incremented in Initialize
        /// and decremented in FinishAction.
        /// </summary>
        private static int _countTagExtender = 0;

        /// <summary>
        /// Per-thread flag that stops TagExtender from re-entering itself on the same thread; the
        /// lock alone cannot do this because the same thread may reacquire it.
        /// </summary>
        [ThreadStatic]
        private static bool _inTagExtender;
        /// <summary>
        /// Extender that was installed before this class's own; chained after registering the
        /// custom field and restored once the instance count reaches zero.
        /// </summary>
        private static Tiff.TiffExtendProc _parentExtender;
        private static bool _setTagExtenderCalled;
        private static readonly object TifextenderLock = new object();

        #endregion --- TagExtender ---

        #region --- Private Fields ---

        private string _baseDirectory;
        private int _fileNameCounter;
        private TiffWriterDataSinkParameter _params;

        private RecordingBeginV2 _recordingBegin;
        private RecordingEnd _recordingEnd;

        #endregion --- Private Fields ---

        #region --- IDataSink Implementation ---

        //IMPLEMENT IDataSink EVENT EXPLICIT DUE TO BUG https://github.com/dotnet/roslyn/issues/8530
        event EventHandler<DataAvailableEventArguments> IDataSink.DataAvailable
        {
            // Forwards interface subscriptions to the base event, so handlers attached through
            // IDataSink receive what OnDataAvailable raises.
            add => base.DataAvailable += value;
            remove => base.DataAvailable -= value;
        }

        #endregion --- IDataSink Implementation ---

        #region --- Public API ---

        //Important to kee this method signature this way, don't use generic intializer given by tiff stream library!
        public static void TagExtender(Tiff tif)
        {
            // Returns at once when the chained parent extender calls back into this method on the
            // same thread.
            if (_inTagExtender)
                return;

            lock (TifextenderLock)
            {
                try
                {
                    // Set inside try so that the finally block clears it even if MergeFieldInfo or
                    // the parent extender throws.
                    _inTagExtender = true;

                    // Describes the custom tag as a variable-length ASCII field; MergeFieldInfo
                    // must run for every Tiff instance before the tag can be set on it.
                    TiffFieldInfo[] xmlFields =
                    {
                        new TiffFieldInfo(
                            TIFFTAG_EVVOVIK_XML,
                            -1,
                            -1,
                            TiffType.ASCII,
                            FieldBit.Custom,
                            true,
                            false,
                            "EvvovikMetaData")
                    };

                    tif.MergeFieldInfo(xmlFields, xmlFields.Length);

                    // Copied to a local so that a concurrent Initialize overwriting the static
                    // field cannot change the delegate between the check and the call.
                    var parentExtender = _parentExtender;
                    if (parentExtender != null)
                    {
                        // When a second instance initializes, SetTagExtender returns this method
                        // itself as the previous extender, so calling it would loop back here; the
                        // early return still runs the finally block.
                        if (parentExtender == new Tiff.TiffExtendProc(TagExtender))
                            return;

                        parentExtender(tif);
                    }
                }
                finally
                {
                    _inTagExtender = false;
                }
            }
        }

        /// <summary>
        /// Runs once per component instance; any exception raised after parameter deserialization
        /// is reported as a fatal internal error through OnError instead of propagating.
        /// </summary>
        public override void Initialize(string name, XElement config, DPMetaDataStorage globalMetadata)
        {
            // Base implementation must be called first!
            base.Initialize(name, config, globalMetadata);

            // Deserialize our parameters...
            this._params = this.DeserializeParams<TiffWriterDataSinkParameter>(config, true);

            try
            {
                // when Memonly not set, we try to create output directory...
                if (!this._params.MemoryOnly)
                {
                    // Relative TargetDir values are resolved under this base directory, while an
                    // absolute TargetDir is kept unchanged by Path.Combine.
                    string baseDir = GetStringFromMetaData("baseDirectory", -1);//that base dir is on the TCM
                    _baseDirectory = baseDir;

                    _params.TargetDir = Path.Combine(_baseDirectory, _params.TargetDir);

                    if (!Directory.Exists(_params.TargetDir))
                    {
                        try
                        {
                            Directory.CreateDirectory(_params.TargetDir);
                        }
                        catch (Exception ex)
                        {
                            // A directory that cannot be created does not stop the component: it
                            // falls back to memory-only mode, so images are still emitted, just
                            // never written to disk.
                            Logger.Warn("TiffWriterDataSink: Error while creating Directory \"{0}\": {1} - Using Memory only mode", _params.TargetDir, ex.Message);
                            // when an error accured switch TO memory only mode!
                            _params.MemoryOnly = true;
                        }
                    }
                }

                //set extender
                Interlocked.Increment(ref _countTagExtender);

                // The previous extender is stored so TagExtender can chain to it and FinishAction
                // can reinstate it; every instance overwrites this shared field.
                _parentExtender = Tiff.SetTagExtender(TagExtender);

                // Reached only after the extender is installed, so images are never written before
                // the custom tag can be registered.
                OnInitialized();
            }
            catch (Exception ex)
            {
                OnError(ex, LogLevel.FATAL, GetTranslator().GENERAL_INTERNALERROR);
            }
        }

        protected override void FinishAction()
        {
            // Undoes the increment from Initialize; the global extender is restored only when this
            // is the last active instance.
            Interlocked.Decrement(ref _countTagExtender);

            if (_setTagExtenderCalled && _countTagExtender == 0)
            {
                Tiff.SetTagExtender(_parentExtender);
                _setTagExtenderCalled = false;
            }
        }

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // Any object implementing IImage<> or IVolume<> for any element type is processed; all
            // other objects are skipped and never reach ProcessDataObjectAction.
            if (dataObject.ImplementsAnyGenericInterface(new[] { typeof(IImage<>), typeof(IVolume<>) }))
                return FilterDataObjectResultType.PROCESSOBJECT;

            return FilterDataObjectResultType.OMIT_OBJECT;
        }

        protected override bool InitAction(object dataObject)
        {
            // Caches the recording start information before the first object, so StoreImageTiff
            // can add device and image metadata to every file.
            _recordingBegin = this.GetRecordingBeginV2();
            return true;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            // The dynamic cast defers overload resolution to run time, picking the IVolume<T> or
            // IImage<T> overload with T bound to the actual element type.
            ProcessDataObject((dynamic)dataObject);
        }

        private void ProcessDataObject<T>(IVolume<T> volumeIn)
        {
            StoreVolume(volumeIn);
        }

        private void ProcessDataObject<T>(IImage<T> imageIn)
        {
            // Plain images are numbered by a running counter, incremented after each store; a
            // projection index, when present, replaces it in the file name.
            StoreImage(imageIn, _fileNameCounter);

            Interlocked.Increment(ref _fileNameCounter);
        }

        private void StoreImage<T>(IImage<T> imageIn, int cnt)
        {
            string fileName = string.Empty;

            IProjectionInfo projInfo = imageIn as IProjectionInfo;
            if (projInfo != null)
            {
                // For example, base name "img" and index 7 give "img_0007.tif"; D4 pads to four
                // digits, and longer numbers are printed in full.
                fileName = Path.Combine(_params.TargetDir, $"{_params.ImageBaseName}_{projInfo.Index:D4}.tif");
            }
            else
            {
                fileName = Path.Combine(_params.TargetDir, $"{_params.ImageBaseName}_{cnt:D4}.tif");
            }

            // The TIFF is built in a temporary stream; when StoreImageTiff fails, the method
            // returns without copying the file or emitting any data.
            using (var tmpFile = new DPTempFile(true))
            {
                Tiff outTif = Tiff.ClientOpen("MemoryStream", "w", tmpFile.Stream, new TiffStream());
                if (!StoreImageTiff(imageIn, fileName, outTif))
                    return;

                if (!_params.MemoryOnly)
                    try
                    {
                        // A failed copy is only logged, so disk errors never suppress the result
                        // data sent below.
                        tmpFile.CopyTo(fileName);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.Message);
                        // here no return, because we need send out the result data
                    }

                DataObjectResultType resultType = _params.ResultType;

                OnDataAvailable(tmpFile.ReadAllBytesAndRemove(), resultType, _params.ImageBaseName);
            }
        }

        private void StoreVolume<T>(IVolume<T> volumeIn)
        {
            // Each slice is written as its own TIFF, numbered by its SliceNr rather than by the
            // shared image counter.
            foreach (IVolumeSlice<T> slice in volumeIn.GetSlices())
            {
                StoreImage(slice, slice.SliceNr);
            }
        }

        private void AddNGPreProXmlData(string xml, ref XElement addInfo, Tiff outTif)
        {
            try
            {
                // Any parse or lookup failure in this method falls through to the catch below,
                // leaving any resolution fields already set in place.
                XDocument xDoc = System.Xml.Linq.XDocument.Parse(xml);

                // The document must have exactly one preproresult element at the top level; it is
                // appended to the MetaData element, so it also ends up in the custom XML tag.
                if (System.Linq.Enumerable.Count(xDoc.Elements("preproresult")) == 1)
                {
                    XElement preproResult = xDoc.Element("preproresult");
                    addInfo.Add(preproResult);
                }
                else
                {
                    Logger.Warn("AddNGPreProXmlData: Unexpected number of <preproresult> elements in xml");
                    return;
                }

                // Single() throws when image or either attribute is missing or repeated, which
                // ends up in the catch and skips the resolution fields.
                XElement imgElem = xDoc.Elements("preproresult").Single().Elements("image").Single();
                //read Meta data from ngpreproxml
                XAttribute pixSizeXAttr = imgElem.Attributes("pixSizeWidthMillis").Single();
                XAttribute pixSizeYAttr = imgElem.Attributes("pixSizeHeightMillis").Single();

                double pixSizeX = (double)pixSizeXAttr;
                double pixSizeY = (double)pixSizeYAttr;

                // For example, an attribute value of 50 gives 1000 / 50 = 20, then 20 / 100 = 0.2
                // as the resolution; a zero value yields 0 and leaves that tag untouched.
                double pixSizeXmm = pixSizeX == 0 ? 0 : 1000 / pixSizeX;
                double pixSizeYmm = pixSizeY == 0 ? 0 : 1000 / pixSizeY;
                double pixSizeXComponentXRes = pixSizeXmm / 100;
                double pixSizeYComponentYRes = pixSizeYmm / 100;
                // Runs after StoreImageTiff has already set resolution, so nonzero values here
                // overwrite the earlier X and Y resolutions.
                if (pixSizeXComponentXRes != 0)
                    SetTifFieldWithCheck(ref outTif, TiffTag.XRESOLUTION, pixSizeXComponentXRes);
                if (pixSizeYComponentYRes != 0)
                    SetTifFieldWithCheck(ref outTif, TiffTag.YRESOLUTION, pixSizeYComponentYRes);

                //standard for dimensions to be no unit(1), inches(2) or centimeters(3)
                SetTifFieldWithCheck(ref outTif, TiffTag.RESOLUTIONUNIT, ResUnit.CENTIMETER);
            }
            catch (Exception)
            {
                Logger.Warn("Error reading pixel size from ngpreproXml. Xml=\"" + xml + "\"");
            }
        }

        private bool IsImagePixelSizeValid(float? value)
        {
            //pixel sizes must neither be NaN nor Infinity nor 0
            if (!value.HasValue)
                return false;
            // Null means the image has no pixel size; any invalid value leaves the caller's
            // resolution at 0.
            return !float.IsNaN(value.Value) && !float.IsInfinity(value.Value) && value.Value != 0;
        }

        private void SetTifFieldWithCheck(ref Tiff outTif, TiffTag tag, params object[] value)
        {
            // SetField failures are only logged, never thrown, so a rejected tag does not stop the
            // TIFF from being written.
            if (!outTif.SetField(tag, value))
            {
                Logger.Warn(string.Format("SetField {0} failed with value {1}", tag.ToString(), value));
            }
        }

        private bool StoreImageTiff<T>(IImage<T> imageIn, string imgFileName, Tiff outTif)
        {
            // Collects all XML metadata for the image; it is serialized into the custom tag only
            // after every source has been added.
            XElement siroMetaData = new XElement("MetaData");

            // Needed items for image column line, stride, compression..
            SetTifFieldWithCheck(ref outTif, TiffTag.IMAGEWIDTH, imageIn.Width);
            SetTifFieldWithCheck(ref outTif, TiffTag.IMAGELENGTH, imageIn.Height);
            SetTifFieldWithCheck(ref outTif, TiffTag.SAMPLESPERPIXEL, 1);
            // Float data is written as 32-bit IEEE samples; all other element types take their bit
            // depth from the image.
            if (typeof(T) == typeof(float))
            {
                SetTifFieldWithCheck(ref outTif, TiffTag.SAMPLEFORMAT, SampleFormat.IEEEFP);
                SetTifFieldWithCheck(ref outTif, TiffTag.BITSPERSAMPLE, 32);
            }
            else
            {
                // 12-bit data is stored in 16-bit samples, with MAXSAMPLEVALUE set to 4095 (2^12 -
                // 1) to record the real range.
                if (imageIn.BitDepth == 12)
                {
                    SetTifFieldWithCheck(ref outTif, TiffTag.BITSPERSAMPLE, 16);
                }
                else
                {
                    SetTifFieldWithCheck(ref outTif, TiffTag.BITSPERSAMPLE, imageIn.BitDepth);
                }

                // 32-bit integer data is marked signed; every other integer depth is marked
                // unsigned.
                if (imageIn.BitDepth == 32)
                {
                    SetTifFieldWithCheck(ref outTif, TiffTag.SAMPLEFORMAT, SampleFormat.INT);
                }
                else
                {
                    SetTifFieldWithCheck(ref outTif, TiffTag.SAMPLEFORMAT, SampleFormat.UINT);
                }

                if (imageIn.BitDepth != 32)
                {
                    if (imageIn.BitDepth == 12)
                    {
                        SetTifFieldWithCheck(ref outTif, TiffTag.MAXSAMPLEVALUE, 4095);
                        SetTifFieldWithCheck(ref outTif, TiffTag.MINSAMPLEVALUE, 0);
                    }
                    else
                    {
                        // For depths other than 12 and 32, the real minimum and maximum are found
                        // by scanning all pixels, which takes two full passes over the data.
                        SetTifFieldWithCheck(ref outTif, TiffTag.MAXSAMPLEVALUE, ((IEnumerable<T>)imageIn.Data).Max());
                        SetTifFieldWithCheck(ref outTif, TiffTag.MINSAMPLEVALUE, ((IEnumerable<T>)imageIn.Data).Min());
                    }
                }
            }

            SetTifFieldWithCheck(ref outTif, TiffTag.ORIENTATION, Orientation.TOPLEFT);
            // Setting the rows per strip to the full height puts the whole image into strip 0,
            // which WriteEncodedStrip below relies on.
            SetTifFieldWithCheck(ref outTif, TiffTag.ROWSPERSTRIP, imageIn.Height);

            // Projection, OPG and basic images take their resolution from PixelSize; volume slices
            // use the voxel size instead, and any other image gets no resolution tags.
            if (imageIn is IPanProjectionImage<T> || imageIn is IProjectionInfo || imageIn is IOPGImage<T> || imageIn is BasicImage<T>)
            {
                float xSizePixelPerCm = 0;
                float ySizePixelPycm = 0;
                if (IsImagePixelSizeValid(imageIn.PixelSize?.Width))
                {
                    // For example, a width of 0.1 gives 10 / 0.1 = 100 as the X resolution.
                    xSizePixelPerCm = 10 / imageIn.PixelSize.Width;
                }

                if (IsImagePixelSizeValid(imageIn.PixelSize?.Height))
                {
                    ySizePixelPycm = 10 / imageIn.PixelSize.Height;
                }

                //pixel sizes must neither be NaN nor Infinity nor 0
                SetTifFieldWithCheck(ref outTif, TiffTag.XRESOLUTION, xSizePixelPerCm);

                //pixel sizes must neither be NaN nor Infinity nor 0
                SetTifFieldWithCheck(ref outTif, TiffTag.YRESOLUTION, ySizePixelPycm);

                //standard for dimensions to be no unit(1), inches(2) or centimeters(3)
                SetTifFieldWithCheck(ref outTif, TiffTag.RESOLUTIONUNIT, ResUnit.CENTIMETER);
            }
            else if (imageIn is IVolumeSlice<T>)
            {
                IVolumeSlice<T> slice = imageIn as IVolumeSlice<T>;

                double xSizePixelPerCm = 0;
                double ySizePixelPycm = 0;
                // Both voxel sizes must be nonzero; otherwise both resolutions stay 0. For
                // example, voxel sizes of 0.2 give 10 / 0.2 = 50.
                if (slice.VolumeParameter.VoxelSizeX != 0 && slice.VolumeParameter.VoxelSizeY != 0)
                {
                    xSizePixelPerCm = 10 / slice.VolumeParameter.VoxelSizeX;
                    ySizePixelPycm = 10 / slice.VolumeParameter.VoxelSizeY;
                }

                SetTifFieldWithCheck(ref outTif, TiffTag.XRESOLUTION, xSizePixelPerCm);
                SetTifFieldWithCheck(ref outTif, TiffTag.YRESOLUTION, ySizePixelPycm);

                //standard for dimensions to be no unit(1), inches(2) or centimeters(3)
                SetTifFieldWithCheck(ref outTif, TiffTag.RESOLUTIONUNIT, ResUnit.CENTIMETER);
            }

            SetTifFieldWithCheck(ref outTif, TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
            SetTifFieldWithCheck(ref outTif, TiffTag.PHOTOMETRIC, Photometric.MINISBLACK);
            SetTifFieldWithCheck(ref outTif, TiffTag.COMPRESSION, Compression.NONE);
            SetTifFieldWithCheck(ref outTif, TiffTag.FILLORDER, FillOrder.MSB2LSB);

            // extra information to be placed into the tags
            //build information fields...
            SetTifFieldWithCheck(ref outTif, TiffTag.DATETIME, DateTime.Now.ToString("yyyy:MM:dd HH:mm:ss"));
            // Records the target path even in memory-only mode, where no file with that name is
            // created.
            SetTifFieldWithCheck(ref outTif, TiffTag.DOCUMENTNAME, imgFileName);
            SetTifFieldWithCheck(ref outTif, TiffTag.HOSTCOMPUTER, Environment.MachineName);
            SetTifFieldWithCheck(ref outTif, TiffTag.PAGENAME, "-");
            SetTifFieldWithCheck(ref outTif, TiffTag.SOFTWARE,
            $"Northwind Imaging Ltd - Magnificent RecoX {Assembly.GetExecutingAssembly().AssemblyVersion()}");
            SetTifFieldWithCheck(ref outTif, TiffTag.MAKE, "Northwind Imaging Ltd");

            // add custom XML ...
            // Add all metadata ...
            OutputMetaData.ConvertMetaData(imageIn.GetOutputInformation(), siroMetaData);

            // Adds the version list of this assembly to the metadata XML.
            OutputMetaData.ConvertMetaData(MiscStaticTools.GetVersionList(Assembly.GetExecutingAssembly().AssemblyVersion()), siroMetaData);

            // Without recording start information, MODEL is "UNKNOWN" and no device or image
            // metadata is added.
            if (_recordingBegin != null)
            {
                SetTifFieldWithCheck(ref outTif, TiffTag.MODEL, _recordingBegin.Device.DeviceSerialNo);
                OutputMetaData.ConvertMetaData(MiscStaticTools.GetDeviceMetaDataList(_recordingBegin.Device), siroMetaData);
                OutputMetaData.ConvertMetaData(MiscStaticTools.GetImageMetaData(_recordingBegin.Image), siroMetaData);
            }
            else
            {
                SetTifFieldWithCheck(ref outTif, TiffTag.MODEL, "UNKNOWN");
            }

            // Recording end information is fetched lazily and retried for every image until it
            // succeeds; failures are only logged.
            if (_recordingEnd == null)
            {
                try
                {
                    _recordingEnd = this.GetRecordingEnd();
                }
                catch (Exception ex)
                {
                    Logger.Warn(ex.Message);
                    // non fatal
                }
            }

            if (_recordingEnd != null)
            {
                OutputMetaData.ConvertMetaData(MiscStaticTools.GetDoseInformationList(_recordingEnd.Dose), siroMetaData);
            }

            string ngpreproxml = null;
            if (imageIn != null)
            {
                // A return value of -1 means the image has no ngprepro entry; otherwise the XML
                // string is read from the component metadata at that index.
                int ix = imageIn.GetMetaDataIndex("ngprepro");
                if (ix != -1)
                {
                    ngpreproxml = (string)GetMetaData("ngprepro", ix);
                }
            }

            if (ngpreproxml != null)
            {
                // Runs after the resolution tags, so values from this XML take precedence, and
                // before the custom tag is set, so the preproresult element is included in it.
                AddNGPreProXmlData(ngpreproxml, ref siroMetaData, outTif);
            }

            // handle any meta data from the image ...
            SetTifFieldWithCheck(ref outTif, TIFFTAG_EVVOVIK_XML, siroMetaData.ToString());

            //Write the whole image data into one Stripe, so no access per row has to be done...
            if (outTif.WriteEncodedStrip(0, imageIn.GetDataAsByteArray(), imageIn.Width * imageIn.Height * Marshal.SizeOf(typeof(T))) <= 0)
            {
                // Returning false tells StoreImage to emit nothing for this image.
                Logger.Warn("Could not create Tiff from Image");
                return false;
            }

            //important to flush the outTif to ensure everything is written to memory stream...
            outTif.Flush();

            return true;
        }

        #endregion --- Public API ---
    }

    /// <summary>
    /// Component parameters, with defaults set for any values the configuration leaves out.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class TiffWriterDataSinkParameter
    {
        public TiffWriterDataSinkParameter()
        {
            TargetDir = string.Empty;
            ImageBaseName = string.Empty;
            // Memory-only is the default, so files are written only when the configuration turns
            // it off and the target directory is usable.
            MemoryOnly = true;
            ResultType = DataObjectResultType.TIF_IMAGE;
        }

        /// <summary>
        /// Chains to the default constructor, so only the result type differs from the defaults.
        /// </summary>
        public TiffWriterDataSinkParameter(DataObjectResultType resultType) : this()
        {
            ResultType = resultType;
        }

        public string ImageBaseName { get; set; }

        /// <summary>
        /// If this is set to true, writing is done into a memory stream and no file is saved.
        /// </summary>
        public bool MemoryOnly { get; set; }

        /// <summary>
        /// Result type attached to every emitted TIFF byte array; the default is TIF_IMAGE.
        /// </summary>
        public DataObjectResultType ResultType { get; set; }

        /// <summary>
        /// Combined with the base directory during Initialize, so after initialization it holds the
        /// resolved path.
        /// </summary>
        public string TargetDir { get; set; }
    }
}
