using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Managed.Wrappers;
using Evvovik.DataProcessing.Tools.SIMHandler;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Threading;


namespace Evvovik.DataProcessing.Tools.CalibrationFileHandler
{
    /// <summary>
    /// This component is used by .NET server processing plugins.
    /// The calibration file is opened and the data is extracted.
    /// </summary>
    public class CalibrationFileHandler
    {
        /// <summary>
        /// Shading version structure for on-site shading
        /// </summary>
        public struct ShadingAcqParameter
        {
            public int Version;
            public int Energy;
            public int Current;
            public int PulseWidth;
            public P2K_EO_FCTID_TYPE FilterType;
            public int FPS;
            /// <summary>
            /// The defaults are the values used when a shading file omits its acquisition tags.
            /// </summary>
            public ShadingAcqParameter(int version=1)
            {
                Version = version;
                Energy = 8500;
                Current = 700;
                PulseWidth = 160;
                FPS = 2043;
                FilterType = P2K_EO_FCTID_TYPE.P2K_EO_FCTID_COLL_FILTER_ID_3D_1CU;

            }
        }

        /// <summary>
        /// The XML header for diaphragm calibration file.
        /// According to SoftwareRequirements Document Dec 2009 v2.4.
        /// </summary>
        #region DiaphragmCalibXmlTags
        public const string BLEMISH_BLOB_STRING = "BlemishBlob";
        public const string BOTTOM_EDGE_STRING = "BottomEdge";
        public const string LEFT_EDGE_STRING = "LeftEdge";
        public const string RIGHT_EDGE_STRING = "RightEdge";
        public const string SHADING_KV_STRING = "ShadingAcqKV";
        public const string SHADING_MA_STRING = "ShadingAcqMA";
        public const string SHADING_PW_STRING = "ShadingAcqPW";
        public const string SHADING_CU_STRING = "ShadingAcqCu";
        public const string SHADING_VERSION_STRING = "ShadingVersion";
        public const string SHADING_FPS_STRING = "ShadingFPS";
        public const string TOP_EDGE_STRING = "TopEdge";
        #endregion DiaphragmCalibXmlTags

        /// <summary>
        /// Reads the specifiied file from the SIM container and writes it to the given file or/and byte[]
        /// </summary>
        /// <param name="devCalibFile">The DevCalibrationFile to read it from</param>
        /// <param name="image">Diaphragm physical edges position image as out parameter</param>
        /// <param name="minX">left diaphragm physical edge position in x</param>
        /// <param name="minY">top diaphragm physical edge position in y</param>
        /// <param name="maxX">right diaphragm physical edge position in x</param>
        /// <param name="maxY">bottom diaphragm physical edge position in y</param>
        public static void ReadEO2Diaphragm(DeviceCalibrationFile devCalibFile, 
            out IImage<float> image,
            out int minX, out int minY, out int maxX, out int maxY)
        {
            SIMReader sim = new SIMReader(devCalibFile.CalibData);

            IImageInfo firstPart = sim.GetPart(0);
            if (firstPart is IImage<float>)
            {
                image = firstPart as IImage<float>;
            }
            else
            {
                throw new InvalidDataException("Not a valid Diaphragm Calib File");
            }
            XElement metaData = sim.GetMetaDataXElementBlock(0);

            // Unlike the shading parameters, all four edges are required. A missing tag throws
            // InvalidOperationException from First().
            XElement edgeNode = metaData.Descendants(LEFT_EDGE_STRING).Select(metaDataNode => metaDataNode).First();
            minX = (int)Convert.ChangeType(edgeNode.Value, typeof(int), CultureInfo.InvariantCulture);

            edgeNode = metaData.Descendants(RIGHT_EDGE_STRING).Select(metaDataNode => metaDataNode).First();
            maxX = (int)Convert.ChangeType(edgeNode.Value, typeof(int), CultureInfo.InvariantCulture);

            edgeNode = metaData.Descendants(TOP_EDGE_STRING).Select(metaDataNode => metaDataNode).First();
            minY = (int)Convert.ChangeType(edgeNode.Value, typeof(int), CultureInfo.InvariantCulture);

            edgeNode = metaData.Descendants(BOTTOM_EDGE_STRING).Select(metaDataNode => metaDataNode).First();
            maxY = (int)Convert.ChangeType(edgeNode.Value, typeof(int), CultureInfo.InvariantCulture);
        } 

        /// <summary>
        /// Extract Shading-Calib file SIM container
        /// </summary>
        /// <param name="devCalibFile"></param>
        /// <param name="shadingImage"></param>
        /// <param name="blemishblob"></param>
        /// <param name="offsetImage"></param>
        /// <param name="acqParameter"></param>
        public static void ReadEO2Shading(IDeviceCalibrationFile devCalibFile, out IImage<float> shadingImage, out byte[] blemishblob, 
            out IImage<float> offsetImage, out ShadingAcqParameter acqParameter)
        {
            if (devCalibFile == null)
            {
                throw new InvalidDataException("No calibration file found");
            }
            // Accepts the 18 consecutive subtypes starting at SHADING_B1x1.
            if (devCalibFile.Info.CalibType.SubType < CALIB_SUB_TYPE.SHADING_B1x1
                || devCalibFile.Info.CalibType.SubType > (CALIB_SUB_TYPE.SHADING_B1x1+17))
            {
                throw new InvalidDataException(string.Format("Not a Shading Matrix file, found subtype {0}", devCalibFile.Info.CalibType.SubType));
            }

            SIMReader simReader = new SIMReader(devCalibFile.CalibData);

            IImageInfo parttemp = simReader.GetPart(0);

            if (parttemp is IImage<float>)
            {
                shadingImage = parttemp as IImage<float>;
            }
            else
            {
                throw new InvalidDataException("Not a valid Shading Matrix file");
            }

            // The offset image is optional. It is null when there is only one part, or when part 1
            // is not a float image.
            if (simReader.GetPartCount() > 1)
            {
                IImageInfo partOff = simReader.GetPart(1);
                offsetImage = partOff as IImage<float>;
            }
            else
            {
                offsetImage = null;
            }
 
            // When global XML metadata exists, the blemish blob is read from its BlemishBlob
            // entry. Otherwise the raw global metadata block is used as the blob.
            if(simReader.GetGlobalMetaDataXElementBlock() != null)
            {
                blemishblob = simReader.GetGlobalMetaData(BLEMISH_BLOB_STRING, (byte[])null);
            }
            else
            {
                blemishblob = simReader.GetGlobalMetaDataBlock();
            }
            XElement metaData = simReader.GetMetaDataXElementBlock(0);

            // Each missing or unparsable tag keeps the constructor default, so files without some
            // tags still load.
            acqParameter = new ShadingAcqParameter(1);
            acqParameter.Version = GetMetaData<int>(metaData, SHADING_VERSION_STRING, acqParameter.Version);
            acqParameter.Energy = GetMetaData<int>(metaData, SHADING_KV_STRING, acqParameter.Energy);
            acqParameter.Current = GetMetaData<int>(metaData, SHADING_MA_STRING, acqParameter.Current);
            acqParameter.PulseWidth = GetMetaData<int>(metaData, SHADING_PW_STRING, acqParameter.PulseWidth);
            acqParameter.FilterType = GetMetaData<P2K_EO_FCTID_TYPE>(metaData, SHADING_CU_STRING, acqParameter.FilterType);
            acqParameter.FPS = GetMetaData<int>(metaData, SHADING_FPS_STRING, acqParameter.FPS);
            
        }

        /// <summary>
        /// Extracts NVRAM data from the given file and returns it as a sensor structure
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="sensorParams"></param>
        public static void ReadNVRAM(string filename, out FFPAjatWrapperSensorParams sensorParams)
        {
            byte[] fileBytes = File.ReadAllBytes(filename);
            sensorParams = ReadNVRAM(fileBytes);
           
        }

        /// <summary>
        /// Extracts NVRAM data from the given Calibration File and returns a sensor structure
        /// if the SensorID of the file information block is equal to the sensorID given as function input parameter
        /// </summary>
        /// <param name="devCalibNVRAM"></param>
        /// <param name="sensorParams"></param>
        /// <param name="sensorID"></param>
        public static void ReadNVRAM(DeviceCalibrationFile devCalibNVRAM, out FFPAjatWrapperSensorParams sensorParams, 
            VendorDeviceID sensorID = VendorDeviceID.AJAT_XS150)
        {
            if (devCalibNVRAM.Info.CalibType.MainType == CALIB_MAIN_TYPE.CALIB_2D_FP
                && devCalibNVRAM.Info.CalibType.SubType == CALIB_SUB_TYPE.NVRAM)
            {
                // The file is decoded only if its sensor ID equals the expected ID, which by
                // default is the EO sensor.
                bool isVendorDeviceIDMatching = sensorID == devCalibNVRAM.Info.SensorID;
                if (isVendorDeviceIDMatching)
                {
                    sensorParams = ReadNVRAM(devCalibNVRAM.CalibData);
                }
                else
                {
                    throw new DataProcessingException(string.Format("SensorID {0} and File SensorID {1} do not match", sensorID, devCalibNVRAM.Info.SensorID));
                }
            }
            else
            {
                throw new DataProcessingException("Not a valid NVRAM File");
            }
        }
        /// <summary>
        /// Read NVRAM data from given buffer
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static FFPAjatWrapperSensorParams ReadNVRAM (byte[] buffer)
        {
            try
            {
                return SensorWrapper.DecodeNvramToManaged(buffer);
            }
            catch(Exception ex)
            {
                // Any decode failure is wrapped, so callers only need to handle
                // DataProcessingException.
                throw new DataProcessingException("CalibrationFileHandler.ReadNVRAM: Unable to decode NVRAM Data", ex);
            }
        }

        #region ReadShading
        /// <summary>
        /// Read in shading file
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="shadingdata"></param>
        /// <param name="blemishdata"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="acqParameter"></param>
        /// <param name="constantDCValue"></param>
        /// <param name="bitDepth"></param>
        public static void ReadShading(string filename, out float[] shadingdata, out int[] blemishdata, out int width, out int height, out ShadingAcqParameter acqParameter, int constantDCValue = 0x0, int bitDepth = 16)
        {
            ReadShading(File.ReadAllBytes(filename), out shadingdata, out blemishdata, out width, out height, out acqParameter, constantDCValue, bitDepth);
        }

        /// <summary>
        /// Read in shading file
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="shadingdata"></param>
        /// <param name="blemishblob"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="acqParameter"></param>
        /// <param name="constantDCValue"></param>
        /// <param name="bitDepth"></param>
        public static void ReadShading(string filename, out float[] shadingdata, out byte[] blemishblob, out int width, out int height, out ShadingAcqParameter acqParameter, int constantDCValue = 0x0, int bitDepth = 16)
        {
            ReadShading(File.ReadAllBytes(filename), out shadingdata, out blemishblob, out width, out height, out acqParameter, constantDCValue, bitDepth);
        }

        /// <summary>
        /// Read in shading file
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="shadingdata"></param>
        /// <param name="blemishdata"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="acqParameter"></param>
        /// <param name="constantDCValue"></param>
        /// <param name="bitDepth"></param>
        public static void ReadShading(byte[] buffer, out float[] shadingdata, out int[] blemishdata, out int width, out int height, out ShadingAcqParameter acqParameter, int constantDCValue = 0x0, int bitDepth = 16)
        {
            byte[] blemishblob;
            ReadShading(buffer, out shadingdata, out blemishblob, out width, out height, out acqParameter, constantDCValue, bitDepth);
            //convert blob to int array
            blemishdata = null;
            // The blob starts with a uint32 count, and zero means no blemishes. The entries after
            // it are uint32 values, so the array gets Length / 4 - 1 items. The count itself is
            // not used for sizing.
            if (blemishblob != null && blemishblob.Length >= sizeof(uint) && BitConverter.ToUInt32(blemishblob, 0) > 0)
            {
                int Count = blemishblob.Length / 4;
                blemishdata = new int[Count-1];
                for (int i = 0; i < blemishdata.Length; i++)
                {
                    blemishdata[i] = (int)BitConverter.ToUInt32(blemishblob, (i + 1) * 4);
                }
            }
        }

        /// <summary>
        /// Read in shading file
        /// </summary>
        /// <param name="devcalibFile"></param>
        /// <param name="shadingImg"></param>
        /// <param name="blemishmap"></param>
        /// <param name="offsetImage"></param>
        /// <param name="acqParameter"></param>
        public static void ReadShading(IDeviceCalibrationFile devcalibFile, out IImage<float> shadingImg,
            out BlemishMap blemishmap, out IImage<float> offsetImage, out ShadingAcqParameter acqParameter)
        {
            byte[] blemishblob;
            ReadEO2Shading(devcalibFile, out shadingImg, out blemishblob, out offsetImage, out acqParameter);
            //convert blob to int array
            blemishmap = null;
            // An empty or missing blob yields a null map rather than an empty one.
            if (blemishblob != null && blemishblob.Length > 0)
            {
                blemishmap = BlemishMap.ReadBlemishMap(blemishblob);
            }
        }

        /// <summary>
        /// Read in shading file
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="shadingdata"></param>
        /// <param name="blemishBlob"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="acqParameter"></param>
        /// <param name="constantDCValue"></param>
        /// <param name="bitDepth"></param>
        public static void ReadShading(byte[] buffer, out float[] shadingdata, out byte[] blemishBlob, out int width, out int height, out ShadingAcqParameter acqParameter, int constantDCValue = 0x0, int bitDepth = 16)
        {
            /*
             * Line1: Character 'C' and 'H', Line2 - 5:length of headerData(without character CH and header Length number) followed by 
             * 15 bytes of unknown data (containing e.g your custom file signature) because we can't ignore it 
             * when using Binary reader with little endian, but this 15bytes aren't needed here.
             * Line6: Short 1 ('1' is the old file version) for each file type of the current CH-File 
             * Last Line: containing: 0x01 0x00 radiomap_state (0=disabled/off, 1=enabled/on) radiomap_filesize 
             * Default size = 93 bytes (sizeof(TS_RADIOMAP_EXTENDED)). If defined only with Offset Correction it is only 16 bytes.
             */
            ushort magic = BitConverter.ToUInt16(buffer, 0);
            // The first two bytes are read little-endian. Both byte orders of "CH" are accepted
            // for the older format, and 0xAFFE selects the SIM container format.
            switch (magic)
            {
                case 0x4348: //HC
                case 0x4843: //CH
                    // Older files carry no acquisition metadata. Version 0 marks this, with the
                    // other fields at their defaults.
                    acqParameter = new ShadingAcqParameter(0);
                    ReadPreEO2Shading(buffer, out shadingdata, out blemishBlob, out width, out height, constantDCValue, bitDepth);
                    break;
                case 0xAFFE: // Magic number for shading calibration file in SIM container format
                    IImage<float> shadingImg;
                    IImage<float> offsetImage;
                    ReadEO2Shading(DeviceCalibrationFile.ConvertFromByteArray(buffer, true), out shadingImg, out blemishBlob, out offsetImage, out acqParameter);
                    shadingdata = shadingImg.Data;
                    width = shadingImg.Width;
                    height = shadingImg.Height;
                    break;
                default:
                    throw new InvalidDataException("Magic number not valid");
            }
        }

        private static T GetMetaData<T>(XElement metaDataRoot, string key, T defaultValue)
        {
            IEnumerable<XElement> keyNodes = metaDataRoot.Descendants(key).Select(metaDataNode => metaDataNode);
            try
            {
                // First() throws when the key is absent. That case, like a parse failure, falls
                // through to the default value.
                XElement keyNode = keyNodes.First();
                if (typeof(T).IsEnum)
                {
                    // Enum values are parsed by name and are case-sensitive.
                    return (T)Enum.Parse(typeof(T), keyNode.Value);
                }
                else
                {
                    return (T)Convert.ChangeType(keyNode.Value, typeof(T), CultureInfo.InvariantCulture);
                }
            }
            catch (Exception) //Use defaut value
            {
                return defaultValue;
            }

        }

        #region Shading HelperFunctions
        private static void CheckImageSize(int width, int height, int bytesPerPixel)
        {
            // Rejects negative dimensions and sizes whose byte count exceeds int range. The arrays
            // are indexed with int width * height, which could otherwise overflow.
            if (width < 0 || height < 0 || (long)width * height * bytesPerPixel > int.MaxValue)
            {
                throw new InvalidDataException(string.Format("Invalid shading image size: {0} x {1}", width, height));
            }
        }

        private static void CheckAvailable(BinaryReader br, long byteCount)
        {
            // Checks the requested byte count against the bytes left in the stream.
            // BinaryReader.ReadBytes returns fewer bytes instead of throwing, so a short file
            // would otherwise give silently truncated data.
            if (byteCount < 0 || byteCount > br.BaseStream.Length - br.BaseStream.Position)
            {
                throw new InvalidDataException("Calibration data exceeds the remaining file length");
            }
        }

        /// <summary>
        /// Load one shading matrix created with boundingVolume into shading matrix
        /// </summary>
        /// <param name="br"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="shadingData"></param>
        private static void LoadShadingWithBV(BinaryReader br, int width, int height, ref ushort[] shadingData)
        {
            // The line table holds one offset/length ushort pair per row, so it has 2 * height
            // entries and is 4 * height bytes long.
            int arraySizeOffsetAndLength = 2 * height;
            ushort[] offsetAndLength = new ushort[arraySizeOffsetAndLength]; //array with offset and length for each line
            //load offset and length from file
            uint shadingOffset = br.ReadUInt32();
            CheckAvailable(br, (long)arraySizeOffsetAndLength * 2);
            Buffer.BlockCopy(br.ReadBytes(arraySizeOffsetAndLength * 2), 0, offsetAndLength, 0, arraySizeOffsetAndLength * 2);//convert bytes to ushort, because different size
            for (int i = 0; i < height; i++)
            {
                ushort offset = offsetAndLength[2 * i];
                ushort length = offsetAndLength[2 * i + 1];
                //load shading data for one line
                if (length > 0)
                {
                    // A stored segment must fit inside its row. For example, with width 100,
                    // offset 90 and length 20 the row would overflow into the next one. Rows with
                    // length 0 keep zeros, which later count as blemished.
                    if (offset + length > width)
                    {
                        throw new InvalidDataException(string.Format("Shading line {0} exceeds image width", i));
                    }
                    CheckAvailable(br, (long)length * 2);
                    // The destination offset is given in bytes because BlockCopy works in bytes,
                    // hence the factor of 2 for ushort.
                    Buffer.BlockCopy(br.ReadBytes(length * 2), 0, shadingData, (i * width + offset) * 2, length * 2);//convert bytes to ushort, because different size
                }
            }
        }

        /// <summary>
        /// Load shading file in version 1.1
        /// </summary>
        /// <param name="br"></param>
        /// <param name="shadingData"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="constantDCValue"></param>
        private static void LoadSM11(BinaryReader br, out float[] shadingData, out int width, out int height, int constantDCValue=0)
        {
            // Raw values at or below constantDCValue / 3000 become 0, which marks them as dead
            // pixels. Other values are inverted around that threshold. For example, with
            // constantDCValue 0, min is 0, max is 16384, and a raw value of 2.0 gives a factor of
            // 8192.
            float min = constantDCValue / 3000f;
            float max = 16384f / (1 - min);
            width = (int)br.ReadUInt32();
            height = (int)br.ReadUInt32();
            CheckImageSize(width, height, sizeof(float));
            CheckAvailable(br, (long)width * height * sizeof(float));
            shadingData = new float[width * height];
            for (int i = 0; i < width * height; i++)
            {
                float pixelValue = br.ReadSingle();
                if (pixelValue <= min)
                {
                    shadingData[i] = 0;
                }
                else
                {
                    shadingData[i] = (max / (pixelValue - min)); // Force dead pixels to 0.0f for pixel preservation (no inverse -> always 0.0f in differential mode!)
                }
            }
        }

        /// <summary>
        /// Load shading file in version 1.x
        /// </summary>
        /// <param name="br"></param>
        /// <param name="shadingData"></param>
        /// <param name="blemishBlob"></param>
        private static void LoadSM1X(BinaryReader br, int formatType, out float[] shadingData, out byte[] blemishBlob, out int width, out int height, int constantDCValue, int bitDepth,
            int blemishDetectionValue = 100)
        {
            width = (int)br.ReadUInt32();
            height = (int)br.ReadUInt32();
            blemishBlob = null;
            CheckImageSize(width, height, sizeof(ushort));
            ushort[] shadingData_us = new ushort[width * height];

                // Formats 4, 6 and 8 store only part of each line, as an offset and a length. All
                // other formats store the full width x height ushort matrix.
                switch (formatType)
                {
                    case 4:
                    case 6:
                    case 8:
                        LoadShadingWithBV(br, width, height, ref shadingData_us);
                        break;
                    default:
                        CheckAvailable(br, (long)width * height * 2);
                        Buffer.BlockCopy(br.ReadBytes(width * height * 2), 0, shadingData_us, 0, width * height * 2);//convert bytes to ushort, because different size
                        break;
                }
            // The tag after the shading data selects the optional blemish block. Only 0xA001 is
            // recognised, and any other tag is ignored. The blemish block is read only while bytes
            // remain, so files that end after the shading data stay valid.
            uint offsetBlockHead = br.BaseStream.Position < br.BaseStream.Length ? br.ReadUInt32() : 0u;     // Is always of type SM10 for now
            if (br.PeekChar() >= 0)
            {
                if (offsetBlockHead == 0xA001)           // SM10
                {
                    int blemishCorrectionBlobLength = (int)br.ReadUInt32();                                 // Along the lines this is what we read in LoadSM10
                    // From format 5 on, the blemish block is skipped over and blemishBlob stays
                    // null. Only formats below 5 return it to the caller. The skip is not checked
                    // against the remaining length.
                    if (formatType >= 5)
                    {
                        br.BaseStream.Seek(blemishCorrectionBlobLength, SeekOrigin.Current);
                    }
                    else
                    {
                        CheckAvailable(br, blemishCorrectionBlobLength);
                        blemishBlob = new byte[blemishCorrectionBlobLength];
                        Buffer.BlockCopy(br.ReadBytes(blemishCorrectionBlobLength), 0, blemishBlob, 0, blemishCorrectionBlobLength);
                    }
                }
            }

            // Search for histogram minimum value due to extended intensity range
            int max = shadingData_us.Max();
            // The histogram has one bin per raw value up to the largest one present, so it can be
            // as large as 65536 bins. Max() throws on an empty image, which happens when width or
            // height is 0.
            int[] histo = new int[max + 1];
            histo.Initialize();

            int rowLength = width;
            Parallel.For(0, height, row =>
            {
                for (int i = 0; i < rowLength; i++)
                {
                    // Rows are counted in parallel and may hit the same bin, so the increment must
                    // be atomic or counts are lost.
                    Interlocked.Increment(ref histo[shadingData_us[row * rowLength + i]]);
                }
            });
            // The scale reference is the raw value at which 99 percent of pixels are counted. This
            // keeps a few very bright pixels from setting it. For example, 1000 x 1000 pixels
            // gives stop = 990000. Images with fewer than two pixels still get stop = 1.
            int stop = (int)(((width * height) * 0.99));
            if (stop < 1)
            {
                stop = 1;
            };

            int count = 0, i = 0;
            // Walks the histogram from 0 until stop pixels are counted. i ends one past the bin
            // that reached stop, so the next line steps back by one. If every bin is zero the loop
            // runs to max + 1 and max is unchanged.
            while ((count < stop) && (i <= max))
            {
                count += histo[i];
                i++;
            }
            max = i - 1;
            max -= constantDCValue;

            // Shifts the 99th-percentile raw value left by bitDepth before dividing by each pixel.
            // For example, a percentile of 3000 with constantDCValue 0 and bitDepth 16 gives x =
            // 3000 << 16 = 196608000. The shift is done in int, so a large percentile with
            // bitDepth 16 can exceed int range.
            int x = max << bitDepth;    // To solve the native 12-bit format requirement to get rid of the new 14 bits
            int MAXSHADINGVALUE = 4096;   // Extended for allowing scale down to minimum 0.7 as newly required
            shadingData = new float[shadingData_us.Length];
            shadingData.Initialize();
            for (int j = 0; j < shadingData.Length; j++)
            {
                // Pixels at or below blemishDetectionValue (default 100) are left at 0, and so are
                // pixels at or below constantDCValue. A zero factor marks them as dead pixels for
                // later correction.
                if (shadingData_us[j] > blemishDetectionValue)
                {
                    if (shadingData_us[j] <= constantDCValue)
                    {
                        shadingData[j] = 0f;
                    }
                    else
                    {
                        float val = shadingData_us[j] - constantDCValue;
                        val = x / val;
                        //set max shading value to avoid shading devisor which are too large
                        if (val > MAXSHADINGVALUE)
                        {
                            val = MAXSHADINGVALUE;
                        }
                        shadingData[j] = val;
                    }
                }
            }
        }

        private static ushort ReadCHHeader(BinaryReader br, out char[] header)
        {
            header = br.ReadChars(4);
            var headerString = new string(header);

            // Without a CH prefix the version returned is 0. The caller then treats the first four
            // characters read as the content tag.
            if (!headerString.StartsWith("CH"))
            {
                return 0;
            }

            var headerLength = br.ReadUInt32();
            // The header length includes the version ushort, so it must be at least 2 bytes. The
            // seek below skips whatever follows the version.
            if (headerLength < sizeof(short))
            {
                throw new InvalidDataException("Additional Header length in CHHeader is smaller than sizeof(ushort)");
            }
            var versionOfContentHeader = br.ReadUInt16();

            //skip the additional header if part of it is known (part of the version)
            br.BaseStream.Seek((long)headerLength - sizeof(ushort), SeekOrigin.Current);
            // After the header, the next four characters are the content tag, such as "SM1"
            // followed by a version digit.
            header = br.ReadChars(4);
            return versionOfContentHeader;
        }

        private static void ReadPreEO2Shading(byte[] buffer, out float[] shadingdata, out byte[] blemishBlob, out int width, out int height, int constantDCValue = 0, int bitDepth = 16)
        {
            #region ReadCHHeader
            using (BinaryReader br = new BinaryReader(new MemoryStream(buffer)))
            {
                char[] header;
                ushort versionOfContentHeader = ReadCHHeader(br, out header);

                switch (versionOfContentHeader)
                {
                    case (ushort)default(TagP2K_CB_CALIBRATION_TYPE):
                    case (ushort)TagP2K_CB_CALIBRATION_TYPE.P2K_CALIBRATION_SHADING:
                    case (ushort)TagP2K_CB_CALIBRATION_TYPE.P2K_CALIBRATION_3D_SHADING:
                        // Skips 8 bytes that come before the content tag's data.
                        br.ReadInt64(); // Should be 0, if it is defined with Offset
                        if ((header[0] != 'S') || (header[1] != 'M') || (header[2] != '1'))
                        {
                            throw new InvalidDataException(string.Format("No Shading data: {0}", new string(header)));
                        }
                        if (header[3] == '2')
                        {
                            throw new InvalidDataException(string.Format("Obsolete Shading data format: {0}", new string(header)));
                        }
                        else if (header[3] == '1')
                        {
                            // Version 1.1 does not distinguish between offset and shading data. 
                            // In earlier versions offsetTable is part of the regular file. 
                            LoadSM11(br, out shadingdata, out width, out height);

                            // Blemish blob does not exist in version 1.1
                            blemishBlob = null;
                        }
                        else
                        {
                            // The last tag character is the format number, for example 'SM14'
                            // gives formatType 4. A non-digit character makes int.Parse throw
                            // FormatException.
                            LoadSM1X(br, int.Parse(header[3].ToString()), out shadingdata, out blemishBlob, out width, out height, constantDCValue, bitDepth);

                        }

                        // Trailing entry count and file type are read past when present. Their
                        // values are not used.
                        if (br.PeekChar() >= 0)
                        {
                            var numberOfFileEntries = br.ReadInt32();
                            //should be always one because we have only one S"M1x" File
                            var fileType = br.ReadInt32();
                        }

                        break;
                    default:
                        throw new InvalidDataException(
                          string.Format("No Shading data: {0}", ((TagP2K_CB_CALIBRATION_TYPE)versionOfContentHeader).ToString()));
                }
            }
            #endregion ReadCHHeader
        }
        #endregion ShadingHelperFunctions
        #endregion ReadShading
    } //class
}
