/*
 * Chooses which processing chain (an IDPOrder) to run for an imaging program. A constructor takes
 * either a deserialized device program or device-program or recording-begin XML as bytes or text.
 * It copies the program number, sensor technology, resolution, binning and volume area into
 * properties. GetOrder then dispatches on Program to one of the Get...Order helpers, which build a
 * chain file name from those properties and the DICOM setting and resolve it under XmlDir through
 * PrependXMLDir. Only the test and no-preselection programs use an embedded scheme instead of a
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Tools.ChainConfig;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.Logging;

namespace Evvovik.DataProcessing.Server.DPManager
{
    public partial class OrderPicker
    {
        /// <summary>
        /// Sensor short names used as tokens in chain file names; for example, the AJAT technology
        /// yields names starting "Pan_DCS_".
        /// </summary>
        private const string NAME_AJAT = "DCS";
        private const string NAME_HAMAMATSU = "FP";
        private const string NAME_SPCS = "SPCS";

        /// <summary>
        /// Selects how the XML-taking constructors interpret their input; any other value makes
        /// them throw DataProcessingException.
        /// </summary>
        public enum XMLFormat
        {
            DEVICEPROGRAM = 1,
            RECORDINGBEGIN = 2
        }

        private Logger _logger;

        /// <summary>
        /// XmlDir is set only after HandleDeviceProgram returns, so a caller that needs another
        /// directory assigns it afterwards through the public setter.
        /// </summary>
        public OrderPicker(DeviceProgram deviceProgram)
        {
            InitLogger();

            HandleDeviceProgram(deviceProgram);

            XmlDir = "ConfigFiles";
        }
        /// <summary>
        /// Parsing runs first, so a parse failure or an unknown format throws before XmlDir is set
        /// and no object is produced.
        /// </summary>
        public OrderPicker(byte[] xml, XMLFormat format)
        {
            InitLogger();

            if (format == XMLFormat.DEVICEPROGRAM)
            {
                ParseDeviceProgramXML(xml);
            }
            else if (format == XMLFormat.RECORDINGBEGIN)
            {
                ParseRecordingBeginXML(xml);
            }
            else
            {
                throw new DataProcessingException(string.Format("OrderPicker(byte[],): Unknown xml format: \"{0}\"", format));
            }

            XmlDir = "ConfigFiles";
        }

        /// <summary>
        /// Same dispatch as the byte-array constructor, but the text goes through the string-based
        /// parsers.
        /// </summary>
        public OrderPicker(string xml, XMLFormat format)
        {
            InitLogger();

            if (format == XMLFormat.DEVICEPROGRAM)
            {
                ParseDeviceProgramXML(xml);
            }
            else if (format == XMLFormat.RECORDINGBEGIN)
            {
                ParseRecordingBeginXML(xml);
            }
            else
            {
                throw new DataProcessingException(string.Format("OrderPicker(string,): Unknown xml format: \"{0}\"", format));
            }

            XmlDir = "ConfigFiles";
        }

        /// <summary>
        /// Root folder for chain files; PrependXMLDir combines it with each file name, so changing
        /// it after construction redirects every later GetOrder call.
        /// </summary>
        public string XmlDir { get; set; }

        /// <summary>
        /// Program number that GetOrder dispatches on; being public, it can be changed after
        /// parsing and before an order is requested.
        /// </summary>
        public P2K_EO_FCTID_TYPE Program { get; set; }

        /// <summary>
        /// Inputs to the file-name builders, filled from the parsed source; the recording-begin
        /// path sets all four, taking VolumeArea from Position and the rest from Image.
        /// </summary>
        private DEVICE_TECHNOLOGY_DESCRIPTION SensorTechnology { get; set; }
        private P2K_EO_FCTID_TYPE ResolutionMode { get; set; }
        private P2K_EO_FCTID_TYPE VolumeArea { get; set; }
        private P2K_EO_FCTID_TYPE BinningMode { get; set; }


        #region Public

        /// <summary>
        /// Branches are tested top to bottom, and several use numeric ranges of P2K_EO_FCTID_TYPE,
        /// so the result depends on the enum's numeric order; a value inside an earlier range never
        /// reaches a later test. For example, a Program inside CONE_BASE..CONE_WINDOW30 goes to
        /// GetConeBeamOrder with the caller's dpconfig. A program matching no branch throws
        /// DataProcessingException rather than returning null.
        /// </summary>
        public IDPOrder GetOrder(DataProcessingConfiguration dpconfig)
        {
            IDPOrder retVal = null;

            // Everything from 0 up to, but not including, C1_TEST counts as a regular panoramic
            // program.
            if (Program >= 0
                && Program < P2K_EO_FCTID_TYPE.P2K_WA_FCTID_C1_TEST)
            {
                retVal = GetPanOrder(dpconfig);
            }
            else if (Program == P2K_EO_FCTID_TYPE.P2K_WA_FCTID_C1_TEST || Program == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_NO_PRESEL)
            {
                retVal = GetEmptyOrder(Program);
            }
            else if (Program >= P2K_EO_FCTID_TYPE.P2K_EO_FCTID_CEPH
                && Program <= P2K_EO_FCTID_TYPE.P2K_FCTID_CEPHSIEMENS)
            {
                retVal = GetCephOrder(dpconfig);
            }
            else if (Program >= P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_BASE
                && Program <= P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_WINDOW30)
            {
                retVal = GetConeBeamOrder(dpconfig);
            }
            else if (Program == P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_CAL
                || Program == P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_CAL_SENSOR
                || Program == P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_CAL_ARM)
            {
                // The three panoramic calibration programs share sub type CBW_AVG_I_OPT; the dummy
                // and BW-test variants below pick raw sub types instead.
                retVal = GetPanCalibrationOrder(CALIB_SUB_TYPE.CBW_AVG_I_OPT);
            }
            else if (Program == P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_CAL_DYMMY)
            {
                retVal = GetPanCalibrationOrder(CALIB_SUB_TYPE.SUB_41_RAW);
            }
            else if (Program == P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_CAL_BW_TEST)
            {
                retVal = GetPanCalibrationOrder(CALIB_SUB_TYPE.SUB_80_RAW);
            }
            else if (Program == P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_SPECIAL)
            {
                retVal = GetSpecialPanOrder();
            }
            else if (Program == P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_TEST
                || Program == P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_PAR_TEST)
            {
                retVal = GetPanTestOrder();
            }
            else if (Program >= P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_BASE
                && Program <= P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW30)
            {
                retVal = GetPanJustageOrder(Program, dpconfig);
            }
            else if (Program == P2K_EO_FCTID_TYPE.P2K_FCTID_CEPH_JUSTAGE
                || Program == P2K_EO_FCTID_TYPE.P2K_FCTID_CEPH_APKP)
            {
                // Both ceph justage and APKP pass isAPKP true, so both resolve to the Ceph_APKP
                // file; the window range below passes no configuration and gets Ceph_Justage.xml.
                retVal = GetCephJustageOrder(dpconfig, true);
            }
            else if (Program >= P2K_EO_FCTID_TYPE.P2K_FCTID_CEPH_JUSTAGE_BASE
                && Program <= P2K_EO_FCTID_TYPE.P2K_FCTID_CEPH_JUSTAGE_WINDOW30)
            {
                retVal = GetCephJustageOrder(null);
            }
            else if (Program >= P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_CALIB
                && Program <= P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_SERVICE_3D_BLEMISH_EVVOVIK)
            {
                // The program itself is passed on because GetConeBeamServiceOrder picks a separate
                // file for each program within this range.
                retVal = GetConeBeamServiceOrder(Program, dpconfig);
            }
            else
            {
                throw new DataProcessingException(string.Format("Invalid program: {0}", Program));
            }

            return retVal;
        }

        #endregion

        #region Initialization of object

        private void InitLogger()
        {
            _logger = new Logger("OrderPicker");
        }

        /// <summary>
        /// Byte and string inputs deserialize to the same RecordingBeginV2 type and then share
        /// HandleRecordingBegin.
        /// </summary>
        private void ParseRecordingBeginXML(byte[] recordingBeginXML)
        {
            HandleRecordingBegin(XmlHelper<RecordingBeginV2>.DeserializeFromBlob(recordingBeginXML));
        }
        private void ParseRecordingBeginXML(string recordingBeginXML)
        {
            HandleRecordingBegin(XmlHelper<RecordingBeginV2>.DeserializeFromXml(XDocument.Parse(recordingBeginXML)));
        }
        /// <summary>
        /// Copies only the fields the order builders read; a recording begin whose Image or
        /// Position section is null makes these reads throw NullReferenceException.
        /// </summary>
        private void HandleRecordingBegin(RecordingBeginV2 recordingBegin)
        {
            Program = recordingBegin.Image.ProgramNr;

            SensorTechnology = recordingBegin.Image.Technology;

            ResolutionMode = recordingBegin.Image.ResolutionMode;
            BinningMode = recordingBegin.Image.PixelBinning;
            VolumeArea = recordingBegin.Position.VolumeArea;
        }

        private void ParseDeviceProgramXML(byte[] deviceProgramXML)
        {
            HandleDeviceProgram(XmlHelper<DeviceProgram>.DeserializeFromBlob(deviceProgramXML));
        }

        private void ParseDeviceProgramXML(string deviceProgramXML)
        {
            HandleDeviceProgram(XmlHelper<DeviceProgram>.DeserializeFromString(deviceProgramXML));
        }
        #endregion

        #region private functions setting order
        /// <summary>
        /// Reads the embedded TestOrder.xml resource on every call and passes its text to DPOrder
        /// as an inline scheme, so no file under XmlDir is involved. Only the order name differs:
        /// "Test" for the C1 test and "NoPresel" for every other program. If the resource is
        /// absent, GetManifestResourceStream returns null and the StreamReader constructor throws.
        /// </summary>
        private IDPOrder GetEmptyOrder(P2K_EO_FCTID_TYPE program)
        {
            Assembly assembly = this.GetType().Assembly;
            string scheme;
            using (StreamReader streamReader = new StreamReader(assembly.GetManifestResourceStream("Evvovik.DataProcessing.Server.DPManager.TestOrder.xml")))
            {
                scheme = streamReader.ReadToEnd();
            }
            switch (program)
            {
                case P2K_EO_FCTID_TYPE.P2K_WA_FCTID_C1_TEST:
                    return new DPOrder("Test", scheme, false);
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_NO_PRESEL:
                default:
                    return new DPOrder("NoPresel", scheme, false);
            }

        }

        /// <summary>
        /// GetPanFileName supplies a name such as "Pan_PreCalcLayer_DCS_FFPANAUTOFOCUS_DCM.xml",
        /// which PrependXMLDir places in the DCM subfolder because of its suffix.
        /// </summary>
        private IDPOrder GetPanOrder(DataProcessingConfiguration dpconfig)
        {
            string xmlFilePath = PrependXMLDir(GetPanFileName(dpconfig));
            _logger.Info("Using chain file {0}", xmlFilePath);
            return new DPFileOrder("Pan", xmlFilePath);
        }

        /// <summary>
        /// Always the factory non-autofocus chain for the current sensor, for example
        /// "Pan_FP_Factory_FFPAN.xml"; the DICOM setting plays no part.
        /// </summary>
        private IDPOrder GetSpecialPanOrder()
        {
            string sensor = GetPanoramicSensorName();
            string xmlFilePath = PrependXMLDir(string.Format("Pan_{0}_Factory_FFPAN.xml", sensor));

            _logger.Info("Using chain file {0}", xmlFilePath);

            return new DPFileOrder("PanTest", xmlFilePath);
        }

        private IDPOrder GetPanTestOrder()
        {
            string shiftID = "0";
            // Example: PAN_TEST on a Hamamatsu sensor gives shift "24" and the file
            // "Pan_FP_SHIFTANDADD_SHIFT24.xml", while PAR_TEST uses "05" for any supported sensor.
            switch (Program)
            {
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_TEST:

                    string panoramicSensorName = GetPanoramicSensorName();
                    switch (panoramicSensorName)
                    {
                        case NAME_AJAT:
                            shiftID = "32";
                            break;
                        case NAME_HAMAMATSU:
                            shiftID = "24";
                            break;
                        case NAME_SPCS:
                            shiftID = "30";
                            break;
                    }
                    break;
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_PAR_TEST:
                    shiftID = "05";
                    break;
            }

            // The sensor is looked up here for both branches, so an unsupported sensor throws even
            // for the parallel test.
            string panoramicSensor = GetPanoramicSensorName();
            string xmlFilePath = PrependXMLDir(string.Format("Pan_{0}_SHIFTANDADD_SHIFT{1}.xml", panoramicSensor, shiftID));
            _logger.Info("Using chain file {0}", xmlFilePath);

            return new DPFileOrder("PanTest", xmlFilePath);
        }

        /// <summary>
        /// Maps only the three type-1 panoramic technologies to their name tokens. Any other
        /// technology, including the 50 mm variants and NONE, throws, and that stops every
        /// panoramic order builder that calls this method.
        /// </summary>
        private string GetPanoramicSensorName()
        {
            string retVal;
            switch (SensorTechnology)
            {
                case DEVICE_TECHNOLOGY_DESCRIPTION.P2K_PAN_TECHNOLOGY_AJAT_TYPE1:
                    retVal = NAME_AJAT;
                    break;
                case DEVICE_TECHNOLOGY_DESCRIPTION.P2K_PAN_TECHNOLOGY_FP_HAMAMATSU_TYPE1:
                    retVal = NAME_HAMAMATSU;
                    break;
                case DEVICE_TECHNOLOGY_DESCRIPTION.P2K_PAN_TECHNOLOGY_SPCS_TYPE1:
                    retVal = NAME_SPCS;
                    break;
                default:
                    throw new DataProcessingException("Not supported sensor for panoramic");
            }

            return retVal;
        }
        /// <summary>
        /// Builds the name in a fixed order: "Pan_", optional "BWPlus_", "PreCalcLayer_" for the
        /// DCS sensor only, the sensor name, "_", FFPAN or FFPANAUTOFOCUS, optional "_DCM", then
        /// ".xml". For example, BWPlus on an SPCS sensor without DICOM gives
        /// "Pan_BWPlus_SPCS_FFPAN.xml".
        /// </summary>
        private string GetPanFileName(DataProcessingConfiguration dpconfig = null)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("Pan_");

            if (Program == P2K_EO_FCTID_TYPE.P2K_FCTID_BWPlus)
            {
                builder.Append("BWPlus_");
            }

            string panoramicSensorName = GetPanoramicSensorName();
            if (panoramicSensorName == NAME_AJAT)
            {
                builder.Append("PreCalcLayer_");
            }

            builder.Append(panoramicSensorName);
            builder.Append("_");

            bool autoFocus;
            // Only the standard pan, perio and bite-wing programs request autofocus. The listed
            // justage, BWPlus and special programs explicitly do not, and any other program falls
            // back to the plain FFPAN chain with a warning.
            switch (Program)
            {
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PAN:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PERIO:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_BITE_WING:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_BITE_WING_BILAT:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_BITE_WING_CLAMP:
                    autoFocus = true;
                    break;

                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_BASE:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW2:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW4:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW5:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW6:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW7:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW8:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW9:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW10:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW11:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW12:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW13:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW14:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW15:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW16:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW17:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW18:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW19:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW20:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW21:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW22:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW23:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW24:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW25:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW26:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW27:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_JUSTAGE_WINDOW29:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_BWPlus:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_PAN_SPECIAL:
                    autoFocus = false;
                    break;

                default:
                    autoFocus = false;
                    _logger.Warn("Unknown program: {0}, using FFPan Chain", Program);
                    break;
            }

            // SPCS overrides the choice above, so an SPCS sensor always uses FFPAN, even for a
            // standard pan.
            if (panoramicSensorName == NAME_SPCS)
            {
                autoFocus = false;
            }

            if (autoFocus)
            {
                builder.Append("FFPANAUTOFOCUS");
            }
            else
            {
                builder.Append("FFPAN");
            }
            // A null configuration counts as DICOM off.
            if (dpconfig != null && dpconfig.CreateDICOM == DicomMode.On)
            {
                builder.Append("_DCM");
            }

            builder.Append(".xml");
            return builder.ToString();
        }

        /// <summary>
        /// Pairs of conflicting type-1 technologies throw; otherwise the first match wins in the
        /// order AJAT, Hamamatsu, the three 3600 options, then SPCS, with NONE when nothing
        /// matches. The 3600 options are not compared with the type-1 flags, so SPCS together with
        /// the 3600 AJAT option yields TECH_50MM_AJAT.
        /// </summary>
        private DEVICE_TECHNOLOGY_DESCRIPTION GetDeprecatedSensorTechnologyFromOptionList(List<P2K_EO_FCTID_TYPE> optionList)
        {
            bool ajat = optionList.Contains(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_TECHN_PAN_AJAT_TYPE1);
            bool spsc = optionList.Contains(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_TECHN_PAN_SPCS_TYPE1);
            bool hamas = optionList.Contains(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_TECHN_PAN_FP_HAMAMATSU_TYPE1);
            bool isAjat3600 = optionList.Contains(P2K_EO_FCTID_TYPE.P2K_ID_PANO_SENSOR_DCSW);
            bool isHamamatsu3600 = optionList.Contains(P2K_EO_FCTID_TYPE.P2K_ID_PANO_SENSOR_FW);
            bool isSpsc3600 = optionList.Contains(P2K_EO_FCTID_TYPE.P2K_ID_PANO_SENSOR_SPSC_W);

            if (ajat && hamas)
            {
                throw new DataProcessingException("Ajat and Hamamatsu 2D sensor were defined in option list of device program");
            }
            if (ajat && spsc)
            {
                throw new DataProcessingException("Ajat and SPSC 2D sensor were defined in option list of device program");
            }
            if (hamas && spsc)
            {
                throw new DataProcessingException("SPCS and Hamamatsu 2D sensor were defined in option list of device program");
            }

            if (ajat)
            {
                return DEVICE_TECHNOLOGY_DESCRIPTION.P2K_PAN_TECHNOLOGY_AJAT_TYPE1;
            }
            if (hamas)
            {
                return DEVICE_TECHNOLOGY_DESCRIPTION.P2K_PAN_TECHNOLOGY_FP_HAMAMATSU_TYPE1;
            }
            if (isAjat3600)
            {
                return DEVICE_TECHNOLOGY_DESCRIPTION.TECH_50MM_AJAT;
            }
            if (isHamamatsu3600)
            {
                return DEVICE_TECHNOLOGY_DESCRIPTION.TECH_50MM_HAMAMATSU;
            }
            if (isSpsc3600)
            {
                return DEVICE_TECHNOLOGY_DESCRIPTION.TECH_50MM_SPSC;
            }
            if (spsc)
            {
                return DEVICE_TECHNOLOGY_DESCRIPTION.P2K_PAN_TECHNOLOGY_SPCS_TYPE1;
            }

            return DEVICE_TECHNOLOGY_DESCRIPTION.P2K_DEVICE_TECHNOLOGY_NONE;
        }

        /// <summary>
        /// True only for the standard low-dose resolution mode.
        /// </summary>
        private bool IsLowdose()
        {
            return ResolutionMode == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_OP3D_RES_MODE_STD_LOW_DOSE;
        }

        /// <summary>
        /// With DICOM on it selects Ceph_DCM.xml, which PrependXMLDir places in the DCM subfolder;
        /// otherwise it uses Ceph.xml at the top of XmlDir.
        /// </summary>
        private IDPOrder GetCephOrder(DataProcessingConfiguration dpConfig = null)
        {
            if (dpConfig != null && dpConfig.CreateDICOM == DicomMode.On)
            {
                return new DPFileOrder("Ceph", PrependXMLDir("Ceph_DCM.xml"));
            }
            else
            {
                return new DPFileOrder("Ceph", PrependXMLDir("Ceph.xml"));
            }
        }

        /// <summary>
        /// Unknown areas fall back to 11x10 and unknown resolutions to SD, so odd inputs never make
        /// this method throw. For example, HR1, 5x5, 2x2 binning and DICOM on give the file
        /// "ConeBeam_FBPFast_HD_5x5_B1x1_DCM.xml" in the DCM subfolder. Only 2x2 binning adds a
        /// binning part.
        /// </summary>
        private IDPOrder GetConeBeamOrder(DataProcessingConfiguration dpConfig = null)
        {
            string areaString;
            string resolutionString;
            string dicomPart = string.Empty;
            string binning = string.Empty;
            switch (VolumeArea)
            {
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_3D_AREA_8X8:
                    areaString = "8x8";
                    break;
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_3D_AREA_5X5:
                    areaString = "5x5";
                    break;
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_3D_AREA_11X10:
                default:
                    areaString = "11x10";
                    break;
            }
            switch (ResolutionMode)
            {
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_OP3D_RES_MODE_STD:
                    resolutionString = "SD";
                    break;
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_OP3D_RES_MODE_HR1:
                    resolutionString = "HD";
                    break;
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_OP3D_RES_MODE_STD_LOW_DOSE:
                    resolutionString = "SD_Lowdose";
                    break;
                default:
                    resolutionString = "SD";
                    break;
            }
            if (dpConfig != null && dpConfig.CreateDICOM == DicomMode.On)
            {
                dicomPart = "_DCM";
            }

            switch (BinningMode)
            {
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BINNING_2X2:
                    binning = "_B1x1";
                    break;
            }

            // The chain name joins the parts with dashes and omits the DICOM part, giving
            // "ConeBeam-HD-5x5-_B1x1" in the example above, or a name ending in "-" for other
            // binning modes.
            string chainName = $"ConeBeam-{resolutionString}-{areaString}-{binning}";
            string xmlFile = $"ConeBeam_FBPFast_{resolutionString}_{areaString}{binning}{dicomPart}.xml";

            return new DPFileOrder(chainName, PrependXMLDir(xmlFile));
        }

        /// <summary>
        /// The area and resolution strings below are used only by the DIN6868 chains. The DICOM
        /// suffix is used only by the Evvovik quality check and the DIN6868 chains. Example:
        /// DIN6868 at high resolution, 5x5, no DICOM gives
        /// "Service_QualityCheck3D_SL_DIN6868_HD_5x5.xml". An unknown area gives "..._HD_.xml".
        /// </summary>
        private IDPOrder GetConeBeamServiceOrder(P2K_EO_FCTID_TYPE program, DataProcessingConfiguration dpConfig = null)
        {
            string dicomPart = string.Empty;

            if (dpConfig != null && dpConfig.CreateDICOM == DicomMode.On)
            {
                dicomPart = "_DCM";
            }

            string areaString;
            switch (VolumeArea)
            {
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_3D_AREA_8X8:
                    areaString = "8x8";
                    break;
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_3D_AREA_5X5:
                    areaString = "5x5";
                    break;
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_3D_AREA_11X10:
                    areaString = "11x10";
                    break;
                default:
                    areaString = string.Empty;
                    break;
            }

            string resolutionString;
            switch (ResolutionMode)
            {
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_OP3D_RES_MODE_STD_LOW_DOSE:
                    resolutionString = "SD_LowDose";
                    break;
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_OP3D_RES_MODE_STD:
                    resolutionString = "SD";
                    break;
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_OP3D_RES_MODE_HR1:
                    resolutionString = "HD";
                    break;
                default:
                    resolutionString = "SD";
                    break;
            }

            // Most programs map to a fixed file regardless of area, resolution or DICOM, and
            // several variants share one chain; for example, all four dark-field and geometry
            // programs use the geometry calibration file.
            switch (program)
            {
                case P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_CALIB_ADJUST_SENSOR:
                    return new DPFileOrder("ConeBeam-Adjust-Sensor", PrependXMLDir("ConeBeam_CALIB_3D_SENSOR_ADJUST.xml"));

                case P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_CALIB_DARK_FIELD:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_CALIB_GEOMETRY_NEW:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_CALIB_GEOMETRY_WIDE_NEW:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_CALIB_GEOMETRY_NARROW_NEW:
                    return new DPFileOrder("ConeBeam-Calib-Geometry", PrependXMLDir("ConeBeam_CALIB_3D_GEOMETRY_CALIB.xml"));

                case P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_CALIB_ADJUST_DIAPHRAGM:
                    return new DPFileOrder("ConeBeam-Adjust-Diaphragm", PrependXMLDir("ConeBeam_CALIB_3D_DIAPHRAGM_ADJUST.xml"));

                case P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_CALIB_BLEMISH_EVVOVIK:
                    // The blemish chain follows BinningMode: 2x2 binning selects the B1x1 file and
                    // chain name, and any other mode selects the B2x2 one.
                    if (BinningMode == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_BINNING_2X2)
                    {
                        return new DPFileOrder("BLEMISH-B1x1", PrependXMLDir("Service_BLEMISH_B1x1.xml"));
                    }
                    else
                    {
                        return new DPFileOrder("BLEMISH-B2x2", PrependXMLDir("Service_BLEMISH_B2x2.xml"));
                    }
                case P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_CALIB_SHADING:
                    return new DPFileOrder("ConeBeam-Calib-Shading", PrependXMLDir("ConeBeam_CALIB_3D_SHADING_B2x2.xml"));

                case P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_CALIB_DIAPHRAGM:
                    return new DPFileOrder("ConeBeam-Calib-Diaphragm", PrependXMLDir("ConeBeam_CALIB_3D_DIAPHRAGM.xml"));

                case P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_CALIB_EVVOVIK:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_CALIB_WINDOW:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_CALIB_COATING:
                    return new DPFileOrder("ConeBeam-Single-Image", PrependXMLDir("Service_SingleImageChain.xml"));

                case P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_CALIB_APKP_3D_EVVOVIK:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_SERVICE_3D_EVVOVIK:
                    return new DPFileOrder("ConeBeam-APKP-Evvovik", PrependXMLDir(string.Format("Service_QualityCheck3D_SL{0}.xml", dicomPart)));

                case P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_CALIB_APKP_3D_DOSE:
                // The dose check ignores the DICOM setting and always uses a file at the top of
                // XmlDir.
                case P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_SERVICE_3D_DORSE:
                    {
                        return new DPFileOrder("ConeBeam-APKP-Dose", PrependXMLDir(string.Format("Service_QualityCheck3D_Dose_SL.xml")));
                    }

                case P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_CALIB_APKP_3D_DIN6868:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_SERVICE_3D_DIN6868:
                    {
                        var xmlFile = string.Format("Service_QualityCheck3D_SL_DIN6868_{0}_{1}{2}.xml", resolutionString, areaString, dicomPart);
                        return new DPFileOrder(string.Format("ConeBeam-APKP-DIN6868_{0}", resolutionString), PrependXMLDir(xmlFile));
                    }

                case P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_CALIB_APKP_3D_BLEMISH_EVVOVIK:
                case P2K_EO_FCTID_TYPE.P2K_FCTID_CONE_SERVICE_3D_BLEMISH_EVVOVIK:
                    return new DPFileOrder("ConeBeam-Single-Image", PrependXMLDir("Service_SingleImageChain.xml"));

                // Programs inside GetOrder's cone-service range that are not listed here are
                // logged as errors and rejected with DataProcessingException.
                default:
                    _logger.Error("GetConeBeamAdjustmentOrder: Unknown program: {0}", program);
                    throw new DataProcessingException("GetConeBeamAdjustmentOrder: Unknown Program encountered");
            }
        }

        /// <summary>
        /// Only the APKP file gets the DICOM suffix; the justage file is the same whatever the
        /// configuration. For example, APKP with DICOM on gives Ceph_APKP_DCM.xml under the DCM
        /// subfolder.
        /// </summary>
        private IDPOrder GetCephJustageOrder(DataProcessingConfiguration dpConfig = null, bool isAPKP = false)
        {
            string dicomPart = string.Empty;

            if (dpConfig != null && dpConfig.CreateDICOM == DicomMode.On)
            {
                dicomPart = "_DCM";
            }
            if (isAPKP)
            {
                return new DPFileOrder("CephAPKP", PrependXMLDir(string.Format("Ceph_APKP{0}.xml", dicomPart)));
            }
            return new DPFileOrder("CephJustage", PrependXMLDir("Ceph_Justage.xml"));
        }

        /// <summary>
        /// Enum values are formatted by member name, so a Hamamatsu sensor with CBW_AVG_I_OPT gives
        /// "Pan_FP_CALIB_PAN_CEPH_UNI_CBW_AVG_I_OPT.xml". The DCS sensor always uses CALIB_PAN_SENS
        /// with SUB_80_RAW and ignores caliSubType.
        /// </summary>
        private IDPOrder GetPanCalibrationOrder(CALIB_SUB_TYPE caliSubType)
        {
            string sensorName;
            switch (GetPanoramicSensorName())
            {
                case NAME_AJAT:
                    sensorName = PrependXMLDir(string.Format("Pan_{0}_{1}_{2}.xml",
                            NAME_AJAT, CALIB_MAIN_TYPE.CALIB_PAN_SENS, CALIB_SUB_TYPE.SUB_80_RAW));

                    break;

                case NAME_HAMAMATSU:
                    sensorName = PrependXMLDir(string.Format("Pan_{0}_{1}_{2}.xml",
                        NAME_HAMAMATSU, CALIB_MAIN_TYPE.CALIB_PAN_CEPH_UNI, caliSubType));
                    break;

                case NAME_SPCS:
                default:
                    sensorName = PrependXMLDir(string.Format("Pan_{0}_{1}_{2}.xml",
                        NAME_SPCS, CALIB_MAIN_TYPE.CALIB_PAN_BW_PRE, caliSubType));

                    break;
            }

            _logger.Info("Using chain file {0}", sensorName);
            return new DPFileOrder("PanJustage", sensorName);
        }

        /// <summary>
        /// The path is relative to XmlDir, which defaults to "ConfigFiles", and is joined with
        /// Path.Combine. Example: "Ceph_DCM.xml" becomes "ConfigFiles/DCM/Ceph_DCM.xml", and
        /// "Ceph.xml" becomes "ConfigFiles/Ceph.xml".
        /// </summary>
        private string PrependXMLDir(string xmlFileName)
        {
            string dcmDirectory = "DCM";
            // The suffix check is case-sensitive and needs the exact ending, so a name like
            // "Ceph_dcm.xml" would stay at the top level.
            if (xmlFileName.EndsWith("_DCM.xml"))
            {
                return Path.Combine(XmlDir, dcmDirectory, xmlFileName);
            }
            else
            {
                return Path.Combine(XmlDir, xmlFileName);
            }
        }

        #endregion
    }
}
