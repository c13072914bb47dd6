/*
 * Runs one preprocessing step of an image pipeline: it takes an NGPreProComponentInput (an XML
 * image description plus a ushort image), hands both to NGPreProWrapper together with the
 * configured ini XML and mode flag, and forwards the image the wrapper returns. Initialize must
 * run first, because it builds _params and _compWrapper, which the processing path reads.
 * FilterDataObject screens each object, and ProcessDataObjectAction then calls the wrapper and
 * attaches the result XML and the assembly version as metadata. For non-pan images it also derives
 * a left/right marker from the szXRayParam element of the result XML and copies exposure values
 * from the input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.Logging;
using Evvovik.DataProcessing.Tools.Translation;

namespace Evvovik.DataProcessing.Plugins.NGPrePro
{
    [DPComponent(
         ComponentType = typeof(NGPrePro)
       , ReqVersion = 1
       , OverwritesInput = true
    )]
    public class NGPrePro : BasicDPComponentTQ, ICorrector, IDPComponent
    {
        /// <summary>
        /// Set in Initialize; any configuration problem replaces it with a fresh default instance,
        /// which discards values already parsed.
        /// </summary>
        private NGPreProParameter _params = null;
        /// <summary>
        /// Stays null until Initialize ends, so GetLog and ProcessDataObjectAction need Initialize
        /// to have run first.
        /// </summary>
        private NGPreProWrapper _compWrapper = null;

        /// <summary>
        /// Traces: "A M,0:7=L B" gives 3 tokens and one marker, so the result is LEFT/L and
        /// errorMsg stays null. "M,0:9=L" alone gives RIGHT/L but logs the low-token warning.
        /// "M,0:7=L M,0:7=L" ends as UNKNOWN/NO_MARKER with a "more than one" message for token no
        /// 2.
        /// </summary>
        public static LRDescriptionType GetLRFromCephXRayParam(string xrayParamString, out string errorMsg, Logger logger)
        {
            errorMsg = null;
            // Null input yields an empty token array, so the result stays at the
            // UNKNOWN/UNKNOWN defaults with a null errorMsg. Splitting on single spaces
            // keeps empty tokens, e.g. "A  B" gives three tokens.
            string[] arrTokens = xrayParamString?.Split(' ') ?? new string[0];

            // defaults valid for object like hand, knee, etc...
            LRDescriptionType resultLR = default;
            resultLR.Position = LRDescriptionType.PositionType.UNKNOWN;
            resultLR.Letter = LRDescriptionType.LetterType.UNKNOWN;

            // Counts only tokens that start with "M,", not all tokens.
            int cntRLTokens = 0;
            foreach (string strToken in arrTokens)
            {
                if (strToken.StartsWith("M,"))
                {
                    cntRLTokens++;
                    logger?.Info($"AddNGPreProXmlDataLRCeph: Found L/R-Mark: \"{strToken}\"");

                    // Only the first "M," token may set a letter; the exact strings "M,0:7=L"
                    // (original) and "M,0:9=L" (mirrored) are the only accepted values, and
                    // anything else gives NO_MARKER.
                    if ((strToken == "M,0:7=L") && (cntRLTokens == 1))
                    {
                        resultLR.Position = LRDescriptionType.PositionType.LEFT;
                        resultLR.Letter = LRDescriptionType.LetterType.L;
                    }
                    else if ((strToken == "M,0:9=L") && (cntRLTokens == 1))
                    {
                        resultLR.Position = LRDescriptionType.PositionType.RIGHT;
                        resultLR.Letter = LRDescriptionType.LetterType.L;
                    }
                    else
                    {
                        resultLR.Position = LRDescriptionType.PositionType.UNKNOWN;
                        resultLR.Letter = LRDescriptionType.LetterType.NO_MARKER;
                        // Any second or later "M," token lands here, even a valid one, so
                        // duplicates overwrite an earlier match with UNKNOWN/NO_MARKER and append
                        // a message; messages for several tokens are concatenated without a
                        // separator.
                        if (cntRLTokens > 1)
                        {
                            errorMsg += $"AddNGPreProXmlDataLRCeph: more than one L/R-Mark-token found in XrayParam \"{xrayParamString}\", token \"{strToken}\", no {cntRLTokens}";
                        }
                        else
                        {
                            errorMsg += $"AddNGPreProXmlDataLRCeph: L/R-Mark \"{strToken}\" token with unexpected content in XrayParam \"{xrayParamString}\"";
                        }
                    }
                } // if (strToken.StartsWith("M,"))
            } // foreach(string strToken in arrTokens)

            // Counts every token, including empty ones from repeated spaces; this only logs and
            // does not change the result.
            if (arrTokens.Length <= 2)
            {
                logger?.Warn($"AddNGPreProXmlDataLRCeph: Low number ({arrTokens.Length}) of tokens in \"{xrayParamString}\"");
            }

            // errorMsg stays null unless some marker token was rejected; the caller treats a
            // non-null value as an error.
            if (!string.IsNullOrEmpty(errorMsg))
            {
                logger?.Warn(errorMsg);
            }

            return resultLR;
        } // static LRDescriptionType GetLRFromCephXRayParam(string xrayParamString, out string errorMsg, Logger logger)

        #region Framework API methods
        //-------------------------------------------------
        public string GetLog()
        {
            // Forwards to the wrapper's log.
            return _compWrapper.GetLog();
        } // public string GetLog()

        //-------------------------------------------------
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            // The base class is initialized before any parameters are read.
            base.Initialize(name, xmlConfig, globalMetaData, 1, 1000);

            try
            {
                // all optional parameters will be filled up with or without XML input
                _params = new NGPreProParameter();

                IEnumerable<XElement> xeUseBasePreprocessingMode = xmlConfig?.Elements("UseBasePreprocessingMode");
                // The element is optional; if it is absent, the default from NGPreProParameter
                // stays. Single() throws InvalidOperationException when the element appears more
                // than once, and the catch below turns that into all defaults.
                if (xeUseBasePreprocessingMode != null && xeUseBasePreprocessingMode.Any())
                {
                    string xeUseBasePreprocessingModeValue = xeUseBasePreprocessingMode.Single().Value;
                    // bool.TryParse accepts "true" or "false" in any letter case, so a value such
                    // as "1" fails here.
                    if (!bool.TryParse(xeUseBasePreprocessingModeValue, out var useBasePreprocessingMode))
                    {
                        // DataProcessingException is not caught by the InvalidOperationException
                        // handler below, so a bad value makes Initialize fail instead of falling
                        // back to defaults.
                        throw new DataProcessingException(Logger.Format("Initialize: Parse error at UseBasePreprocessingMode: Found \"{0}\", expected \"{1}\" or \"{2}\"", xeUseBasePreprocessingModeValue, bool.FalseString, bool.TrueString));
                    }
                    else
                    {
                        _params.UseBasePreprocessingMode = useBasePreprocessingMode;
                    }
                }

                IEnumerable<XElement> xeNGPreProIniFileXml = xmlConfig?.Elements("NGPreProIni");
                if (xeNGPreProIniFileXml != null && xeNGPreProIniFileXml.Any())
                {
                    // The whole NGPREPRO element, with its own tags, becomes the ini string. If
                    // there are zero or several NGPREPRO children, or several NGPreProIni
                    // elements, Single() throws and the catch restores defaults.
                    string unicodeParamStringNGPreProIni = xeNGPreProIniFileXml.Single().Elements("NGPREPRO").Single().ToString();
                    // we have to convert to ASCII encoding, because the api/wrapper don't understand UTF8/UNICODE
                    if (MiscStaticTools.CheckStringIsASCII(unicodeParamStringNGPreProIni))
                    {
                        _params.NGPreProIniFileXml = unicodeParamStringNGPreProIni;
                    }
                    else
                    {
                        Logger.Warn("Error during parameter encoding for NGPrePro.Initialize: Converting XmlUnicode to ASCII loses data, aborted.XmlUnicode length={0}", unicodeParamStringNGPreProIni.Length);
                        // This also resets UseBasePreprocessingMode, even when it was parsed
                        // successfully above.
                        _params = new NGPreProParameter(); // init the rest to defaults
                    }
                } // if(xeNGPreProIniFileXml != null && xeNGPreProIniFileXml.Any())
            }
            catch (InvalidOperationException ioe)
            {
                // Catches Single() failures from either config element; configuration then
                // continues with defaults instead of aborting.
                Logger.Warn("Error during parameter deserialization for NGPrePro: \"{0}\"", ioe);
                _params = new NGPreProParameter(); // init the rest to defaults
            }

            Logger.Info("Initialize UseBasePreprocessingMode={0}", _params.UseBasePreprocessingMode);

            // The wrapper is created even when the parameters fell back to defaults.
            _compWrapper = new NGPreProWrapper();

            OnInitialized();
        } // public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        #endregion

        /// <summary>
        /// There are three outcomes: foreign object types are omitted silently, inputs missing Xml
        /// or Image are reported as UNEXPECTED_ERROR, and everything else is processed.
        /// </summary>
        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            NGPreProComponentInput input = dataObject as NGPreProComponentInput;

            if (input == null)
            {
                return FilterDataObjectResultType.OMIT_OBJECT;
            }
            else if (input.Xml == null || input.Image == null)
            {
                Logger.Error("ProcessDataObject: null detected (Xml and Image must not be null) Xml={0} Image={1}", (input.Xml != null), (input.Image != null));
                return FilterDataObjectResultType.UNEXPECTED_ERROR;
            }

            return FilterDataObjectResultType.PROCESSOBJECT;
        } // protected override FilterDataObjectResultType FilterDataObject(object dataObject)

        protected override void ProcessDataObjectAction(object dataObject)
        {
            // The cast result is used without its own null check; the checks for null input, Xml
            // and Image are in FilterDataObject.
            NGPreProComponentInput input = dataObject as NGPreProComponentInput;

            string inputXmlString = input.Xml;

            // we have to convert to ASCII encoding, because the api/wrapper don't understand UTF8/UNICODE
            if (!MiscStaticTools.CheckStringIsASCII(inputXmlString))
            {
                Logger.Warn("Data will be lost when IMAGEDESCRIPTION xml is converted to ANSI.");
            }

            // Draining the log before the call means the log read after ProcessImage holds only
            // that call's output.
            string wrapperLog = _compWrapper.GetAndClearLog();
            Logger.Debug("ProcessDataObject wrapper log: \"{0}\"", wrapperLog);

            IImage<ushort> inputImage = new BasicImage<ushort>(input.Image);

            NGPreProWrapperResult result = _compWrapper.ProcessImage(inputImage,
                                                                    inputXmlString,
                                                                    _params.NGPreProIniFileXml,
                                                                    _params.UseBasePreprocessingMode,
                                                                    input.IsPanImage);

            // A null result is reported as fatal, and the method returns without forwarding
            // anything.
            if (result == null)
            {
                Logger.Error("NGPreProWrapper error: ProcessImage failed");
                string message = Logger.Format("Image size={0}", inputImage.Data.Length);
                OnError(new DataProcessingException("NGPreProWrapper error: ProcessImage failed" + message), LogLevel.FATAL, GetTranslator().GENERAL_INTERNALERROR);
                return;
            }

            // add node to xml only
            int indexNgPreProXml = SetMetaData("ngprepro", result.Xml);
            // SetMetaData returns an index, and the image stores it under the same key so the
            // result XML can be found from the image. This happens before the return code is
            // checked, so failed results carry it too.
            result.Image.SetMetaDataIndex("ngprepro", indexNgPreProXml);

            // export version of RCU
            string rcuVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // The version comes from the executing assembly and is stored as metadata in the same
            // index-and-key way as the XML.
            string constRcuVersion = "RCUVersion";
            int indexRcuVersion = SetMetaData(constRcuVersion, rcuVersion);
            result.Image.SetMetaDataIndex(constRcuVersion, indexRcuVersion);

            // Holds only what the wrapper logged during ProcessImage, because the log was cleared
            // before the call.
            string log = _compWrapper.GetAndClearLog();
            Logger.Debug("ProcessDataObject ProcessImage log (index={1}): \"{0}\"", log, indexNgPreProXml);
            Logger.Debug("ProcessDataObject ret.Xml=\"{0}\"", result.Xml);

            // A non-zero return code is reported as fatal, yet the image is still forwarded below,
            // without the left/right and exposure fields being set.
            if (result.ReturnCode != 0)
            {
                string errorMessage = Logger.Format("NGPrePro error: XGP_OK expected, Return code={0}", result.ReturnCode);
                Logger.Error(errorMessage);
                OnError(new DataProcessingException(errorMessage), LogLevel.FATAL, GetTranslator().GENERAL_INTERNALERROR);
            }
            else // processing means NGPrePro is ok
            {
                // Pan images skip both the left/right marker lookup and the copying of exposure
                // values.
                if (!input.IsPanImage)
                {
                    IReconstructedImage<ushort> outputImage = result.Image;

                    // New: LR for all cephs
                    outputImage.LRDescription = AddNGPreProXmlDataLRCeph(result.Xml);

                    // always OK for Sidexis, therefore take values from input
                    outputImage.DoseAreaProduct = input.DoseAreaProduct;
                    outputImage.ExposurekV = input.ExposurekV;
                    outputImage.ExposuremA = input.ExposuremA;
                    // Completion state comes from the input's termination flag, not from the
                    // wrapper result.
                    outputImage.ReconstructionComplete = input.IsTerminationStateOk;
                }
            }

            // Reached in both return-code branches; only a null result prevents forwarding.
            ForwardDataObject(result.Image);
        } // protected override void ProcessDataObjectAction(object dataObject)

        #region helper methods
        /// <summary>
        /// Read XML output description provided by XGPprepro
        /// Add LR marker infromation in CephXRay processed images
        /// </summary>
        private LRDescriptionType AddNGPreProXmlDataLRCeph(string xml)
        {
            // XDocument.Parse throws on malformed XML. Elements on the document matches only the
            // root, so the count here is 0 or 1, and szXRayParam must be a direct child of that
            // root.
            IEnumerable<XElement> xeListResult = XDocument.Parse(xml).Elements("preproresult");
            IEnumerable<XElement> xeListXrayParams = xeListResult.Elements("szXRayParam");

            // If the root has another name or szXRayParam is missing or repeated, a fatal error is
            // raised and the default LRDescriptionType value is returned instead of a parsed one.
            if (xeListResult.Count() != 1 || xeListXrayParams.Count() != 1)
            {
                Logger.Error("AddNGPreProXmlDataLRCeph: xml={0}", xml);
                string ERROR_MSG_NGPREPRO_XML_STRUCTURE = "AddNGPreProXmlDataLRCeph: Unexpected number of <preproresult> or <szXRayParam> elements in xml";
                OnError(new DataProcessingException(ERROR_MSG_NGPREPRO_XML_STRUCTURE), LogLevel.FATAL, GetTranslator().GENERAL_INTERNALERROR);
                return default;
            }

            string szXRayParam = xeListXrayParams.Single().Value;

            string warningMessage = null;
            LRDescriptionType LRCeph = GetLRFromCephXRayParam(szXRayParam, out warningMessage, Logger);
            // Any rejected marker token is reported with LogLevel.FATAL, but the UNKNOWN/NO_MARKER
            // result is still returned and assigned to the image.
            if (warningMessage != null)
            {
                OnError
                (
                    new DataProcessingException(warningMessage)
                  , LogLevel.FATAL
                  , GetTranslator().GENERAL_INTERNALERROR
                );
            }

            return LRCeph;
        }
        #endregion
    } // public class NGPrePro : BasicDPComponentTQ, ICorrector, IDPComponent
} // namespace Evvovik.DataProcessing.Plugins.NGPrePro
