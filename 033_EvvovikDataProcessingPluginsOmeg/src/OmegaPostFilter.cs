/*
 * Runs an in-place post-filter over 16-bit images through a wrapper object and forwards each image
 * to the next stage. Initialize reads the configured parameters and then looks in metadata for a
 * stored filter version. When that version is found, any stored native parameter string replaces
 * the configured one, and result storing is switched off. FilterDataObject admits only
 * IImage<ushort> objects with a zero offset. ProcessDataObjectAction calls the wrapper, writes
 * version and result metadata on success, and on failure reports an error but still forwards the
 * same image object.
 */
using System;
using System.Reflection;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace Evvovik.DataProcessing.Plugins.OmegaPostFilter
{
    /// <summary>
    /// OverwritesInput matches the processing step, which hands the input image itself to the
    /// wrapper and forwards that same reference rather than a copy.
    /// </summary>
    [DPComponent(ComponentType = typeof(OmegaPostFilter), ReqVersion = 1, OverwritesInput = true)]
    public class OmegaPostFilter : BasicDPComponentTQ, IPostFilter
    {
        /// <summary>
        /// These codes are compared with the int returned by ProcessImage; only OMEGA_OK,
        /// OMEGA_E_IMAGESIZE and OMEGA_E_XMLREAD get their own handling, and any other value falls
        /// into the generic error message.
        /// </summary>
        enum OmegaFilterErrorCodes : int
        {
            OMEGA_OK = 0,
            OMEGA_E_PARAM = 1,
            OMEGA_E_IMAGESIZE = 2,
            OMEGA_E_XMLREAD = 3,
            OMEGA_ERROR = 99,
        };

        OmegaPostFilterParameter _params;
        OmegaPostFilterWrapper _compWrapper;

        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData, -1, 2000);

            _params = DeserializeParams<OmegaPostFilterParameter>(xmlConfig, true);
            _compWrapper = new OmegaPostFilterWrapper();

            //Omega Version
            string version = GetMetaDataFromBlob<string>("OmegaPostFilterVersion");
            if (version == null)
            {
                Logger.Debug("Omega Version not available or has wrong type");

                //old file format,  Omega version has been stored with key "Version"
                string key = "Version";
                // In this legacy branch the found version is only logged; stored parameters are
                // not looked up, so the configured parameters stay in effect.
                version = GetMetaDataFromBlob<string>(key);
                if (version != null)
                    Logger.Warn("Old data format! No stored omega parameter. Omega Version is \"{0}\"", version);
            }
            else
            {
                Logger.Debug("Omega Version is {0}", version);

                //ommega paramnetrs
                string storedParams = GetMetaDataFromBlob<string>("OmegaPostFilterStoredParameter");
                if (storedParams == null)
                {
                    Logger.Debug("Omega StoredParameter not available or has wrong type");
                }
                else
                {
                    Logger.Debug("Omega StoredParameter is {0}", storedParams);

                    //if found use it!
                    _params.NativeXmlParams = storedParams;
                    _params.StoreFilterResult = false; //do not overwrite
                }
            }

            //check.
            Logger.Info("Omega DLL-Version is {0}", _compWrapper.GetDLLVersionString());
            
            OnInitialized();
        }

        protected override void FinishAction()
        {
            // The wrapper is released here and again in Dispose, with SafeDispose given the field
            // by reference.
            MiscStaticTools.SafeDispose(ref _compWrapper);
        }

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            IImage<ushort> imgc = dataObject as IImage<ushort>;
            if (imgc == null)
            {
                // Objects that are not IImage<ushort> are omitted, while a supported image with a
                // nonzero offset throws instead.
                return FilterDataObjectResultType.OMIT_OBJECT;
            }
            
            //we only support the normal offset case
            if (imgc.Offset != 0)
                throw new ArgumentException(Logger.Format("ProcessDataObject: ValueOffset {0} is not supported, must be 0", imgc.Offset), nameof(dataObject));
            
            return FilterDataObjectResultType.PROCESSOBJECT;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            IImage<ushort> imgc = dataObject as IImage<ushort>;
            IImage<ushort> outImgc = imgc;

            string xmlConfig = string.Empty;
            // xmlConfig starts empty and is passed by ref so the wrapper can return its output
            // XML, which is checked for null before its length is logged.
            int rc = _compWrapper.ProcessImage(outImgc, _params, ref xmlConfig);


            if (_params.StoreFilterResult && xmlConfig != null)
            {
                Logger.Debug("ProcessDataObjectTask: |storedXmlConfig|={0}", xmlConfig.Length);
            }

            #region Handle Errors
            if (rc == (int) OmegaFilterErrorCodes.OMEGA_OK)
            {
                if (outImgc is IReconstructedImage<ushort>)
                    (outImgc as IReconstructedImage<ushort>).IsPostProcessed = true;

                //write version to metadata
                string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();

                const bool persistent = true;

                // The recorded version is this assembly's version, not the native DLL version
                // logged in Initialize, and it is stored persistently.
                AddMetaData(outImgc, "OmegaPostFilterVersion", version, persistent);
                Logger.Debug("Current Omega Version is {0}", version);

                // store filter results to metadata
                if (_params.StoreFilterResult)
                {
                    AddMetaData(outImgc, "OmegaPostFilterStoredParameter", xmlConfig, persistent);
                }
            }
            else
            {
                xmlConfig = null;
                // The same code is printed in decimal and hex, so a return of 99 logs as "99=63h".
                Logger.Error("ProcessDataObject error: OMEGA_OK expected, Return code={0}={0:x}h", rc);

                var msg = string.Empty;
                if (rc == (int) OmegaFilterErrorCodes.OMEGA_E_IMAGESIZE)
                    msg = Logger.Format(
                        "ProcessDataObject error: OMEGA_E_IMAGESIZE={0}, OmegaFilter skipped. Image dimensions: {1}x{2}",
                        OmegaFilterErrorCodes.OMEGA_E_IMAGESIZE, outImgc.Width, outImgc.Height);
                else if (rc == (int) OmegaFilterErrorCodes.OMEGA_E_XMLREAD)
                {
                    msg = Logger.Format(
                        "ProcessDataObject error: OMEGA_E_XMLREAD={0}, OmegaFilter skipped.",
                        OmegaFilterErrorCodes.OMEGA_E_XMLREAD);
                }
                else
                    msg = Logger.Format(
                        "ProcessDataObject error: OMEGA_OK expected, return code={0}, OmegaFilter skipped.",
                        rc);

                Logger.Error(msg);

                // After reporting, the image is still forwarded below, so a filter failure does
                // not drop data from the pipeline.
                OnError(new DataProcessingException(msg), LogLevel.ERROR, GetTranslator().OMEGAFILTER_GENERAL_ERROR);

                // continue with original candidate instead of dropping.
                outImgc = imgc;
            }
            #endregion

            ForwardDataObject(outImgc);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                MiscStaticTools.SafeDispose(ref _compWrapper);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Tries the plain key first: a value of the wrong type returns default without trying the
        /// blob. Only when the plain key is absent does it read key + "Blob" as a byte array and
        /// deserialize it, so "OmegaPostFilterVersion" falls back to "OmegaPostFilterVersionBlob".
        /// For string, default is null, which is what the callers test for.
        /// </summary>
        T GetMetaDataFromBlob<T>(string key)
        {
            object withoutBlob;

            // get value
            // try get value without blob postfix
            withoutBlob = GetMetaData(key, -1);
            if (withoutBlob != null)
            {
                // if type is unexpected return null
                if (!(withoutBlob is T))
                    return default(T);

                // return data casted to T
                return (T) withoutBlob;
            }

            string replacedKey = key + "Blob";
            var data = GetMetaData<byte[]>(replacedKey, -1, null);
            if (data == null)
                return default(T);

            return XmlHelper<T>.DeserializeFromBlob(data);
        }

        /// <summary>
        /// SetMetaData stores the value in component metadata and returns an index, and the data
        /// object records that index under the same key so it refers to the stored entry.
        /// </summary>
        void AddMetaData(IDPDataObject dataObject, string key, object value, bool persistent = false)
        {
            var index = SetMetaData(key, value, persistent);
            dataObject.SetMetaDataIndex(key, index);
        }
    }
}
