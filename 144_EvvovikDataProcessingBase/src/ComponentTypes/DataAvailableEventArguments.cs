/*
 * Wraps a produced data object with its result type and gives it a UID that can serve as a file
 * name. The UID is built from an optional prefix, a stem and extension chosen by type, and a
 * per-type running counter. The counters are static and shared by every instance, so UIDs of one
 * type keep counting up across the whole process. DataBytes turns the payload into bytes on
 * demand, choosing a conversion by the payload's runtime type.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;


namespace Evvovik.DataProcessing.Base.ComponentTypes
{
    /// <summary>
    /// DataAvailableEventArguments
    /// </summary>
    public class DataAvailableEventArguments : EventArgs
    {
        /// <summary>
        /// Guards UID creation in the constructor so that reading a counter and incrementing it
        /// happen as one step across all instances.
        /// </summary>
        private static readonly object UidLock = new object();
        /// <summary>
        /// One counter per DataObjectResultType, indexed by the enum's integer value; the array
        /// length comes from the enum's final count member.
        /// </summary>
        private static int[] _uidCnt = new int[(int)DataObjectResultType.DATAOBJECTRESULTTYPE_COUNT];

        private object _data;
        private DataObjectResultType _type;
        private string _uid;


        /// <summary>
        /// _data and _type are set before CreateUID runs because it reads both to choose the stem
        /// and extension.
        /// </summary>
        public DataAvailableEventArguments(object data, DataObjectResultType type, string preFix = "")
        {
            _data = data;
            _type = type;

            lock (UidLock)
                _uid = CreateUID(preFix);
        }


        public byte[] DataBytes
        {
            // Byte arrays are returned as they are, and calibration files and temp files use their
            // own conversions. Any other payload falls back to BinaryFormatter, which needs a
            // serializable type. A null payload gives null.
            get
            {
                if (_data == null)
                    return null;

                if (_data is byte[])
                    return _data as byte[];

                if (_data is DeviceCalibrationFile)
                    return (_data as DeviceCalibrationFile).ConvertToByteArray();

                if (_data is Tools.CommonUtils.DPTempFile)
                    return (_data as Tools.CommonUtils.DPTempFile).ReadAllBytesAndRemove();

                var bf = new BinaryFormatter();
                using (var ms = new MemoryStream())
                {
                    bf.Serialize(ms, _data);
                    return ms.ToArray();
                }
            }
        }

        public object DataObject
        {
            get { return _data; }
        }

        public DataObjectResultType DataType
        {
            get { return _type; }
        }

        public string UID
        {
            get { return _uid; }
        }



        /// <summary>
        /// Stem and extension depend on _type; types without a case, such as UNKNOWN, URI,
        /// BYTE_ARRAY and PROJECTION, get neither.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private string CreateUID(string preFix)
        {
            string strFilePre = string.Empty;
            string strFileExt = string.Empty;
            int uidCntId = (int)_type;

            switch (_type)
            {
                case DataObjectResultType.CORRECTED_RAW_DATA:
                    strFilePre = "Corr";
                    strFileExt = ".sim";
                    break;
                case DataObjectResultType.IMAGE_OPG:
                    strFilePre = "OPGImage";
                    strFileExt = ".tif";
                    break;
                case DataObjectResultType.IMAGE_CONTAINER:
                    strFilePre = "ImgContainer";
                    break;
                case DataObjectResultType.VOLUME_COMPLETE:
                    strFilePre = "Volume";
                    break;
                case DataObjectResultType.VOLUME_SLICE:
                    strFilePre = "VolSlice";
                    break;
                case DataObjectResultType.ADJUST_XML:
                    strFilePre = "Adjust";
                    strFileExt = ".xml";
                    break;
                case DataObjectResultType.ADJUST_IMAGE:
                    strFilePre = "AdjustImage";
                    strFileExt = ".tif";
                    break;
                case DataObjectResultType.CALIBRATION_DATA:
                    // Requires the payload to be a DeviceCalibrationFile; its calibration main and
                    // sub type form the stem.
                    XMLInfo info = (_data as DeviceCalibrationFile).Info;
                    strFilePre = $"{info.CalibType.MainType}_{info.CalibType.SubType}";
                    strFileExt = ".bin";
                    break;
                case DataObjectResultType.CHAIN_CONFIG_XML:
                    strFilePre = "RecoXConfig";
                    strFileExt = ".xml";
                    break;
                case DataObjectResultType.PREPOSTPROC_IMAGE_OPG:
                    strFilePre = "PrePostProc";
                    strFileExt = ".tif";
                    break;
                case DataObjectResultType.TIF_IMAGE:
                    strFilePre = "Image";
                    strFileExt = ".tif";
                    break;
                case DataObjectResultType.VOLUME_META_DATA:
                    strFilePre = "VolumeMetaData";
                    break;
                case DataObjectResultType.IMAGE_CEPH:
                    strFilePre = "CephImage";
                    strFileExt = ".tif";
                    break;
                // Shares the stem "Volume" with VOLUME_COMPLETE but has its own counter and the
                // .sim extension, so both types can produce names numbered 0000.
                case DataObjectResultType.VOLUME_PART:
                    strFilePre = "Volume";
                    strFileExt = ".sim";                    
                    break;
                case DataObjectResultType.PRECALC_ANGLES:
                    strFilePre = "PreCalcAngles";
                    strFileExt = ".sim";
                    break;
                case DataObjectResultType.PRECALC_LAYER:
                    strFilePre = "PreCalcLayer";
                    strFileExt = ".sim";
                    break;
                case DataObjectResultType.LOG_FILE:
                    // Log, XML document and DICOM types drop their default stem when a prefix is
                    // given, so the prefix takes its place: prefix "Run" gives "Run_0000.txt", and
                    // no prefix gives "Log_0000.txt".
                    strFilePre = (preFix == string.Empty) ? "Log" : string.Empty;
                    strFileExt = ".txt";
                    break;
                case DataObjectResultType.APKP_IMAGE:
                    strFilePre = "APKP_Image";
                    strFileExt = ".tif";
                    break;
                case DataObjectResultType.APKP_RESULT:
                    strFilePre = "APKP_RESULT";
                    strFileExt = ".xml";
                    break;
                case DataObjectResultType.XML_DOCUMENT:
                    strFilePre = (preFix == string.Empty) ? "XMLDocument" : string.Empty;
                    strFileExt = ".xml";
                    break;
                case DataObjectResultType.DICOM_FILE:
                    strFilePre = (preFix == string.Empty) ? "dcmData" : string.Empty;
                    strFileExt = ".dcm";
                    break;
                default:
                    break;
            }
            // The counter is read before it is incremented, so the first IMAGE_OPG object without
            // a prefix gets "OPGImage_0000.tif" and the next gets "OPGImage_0001.tif". D4 pads to
            // four digits but does not cap, so 10000 prints in full.
            var uid = $"{preFix}{strFilePre}_{_uidCnt[uidCntId]:D4}{strFileExt}";
            Interlocked.Increment(ref _uidCnt[uidCntId]);
            return uid;
        }
    }
}
