/*
 * Holds the header values of one part image, derives timing and mode values from them, and wraps a
 * reader that loads an .img file and hands back its header, correction strings and pixel array.
 * CIMGCBInfoData starts its fields at sentinel values, and its three timestamp methods all add the
 * value from GetTimeStampOffset. IMGReaderWrapper.Open(string) reads the whole file into memory
 * and passes the bytes to the byte-array Open overload. The getters then return the stored header,
 * correction info and pixel array.
 */
using System;
using System.Collections.Specialized;
using System.IO;

namespace Evvovik.DataProcessing.Tools.IMGHandler
{
    public class CIMGCBInfoData
    {
        public ushort PartImageNo;

        public uint TimeStamp;

        public ushort PartImageState;

        public ushort ImageType;

        public uint PartImageLength;

        public ushort[] SessionID;

        public ushort RowHeaderLength;

        public ushort NoOfColumns;

        public ushort NoOfRows;

        public ushort NoOfPartImages;

        public ushort StartAngle;

        public ushort AngleFactor;

        public ushort Pixeltype;

        public ushort PixelField;

        public ushort PixelSize;

        public ushort Compression;

        public ushort PixelUnitSize;

        public string strProgramBaseName;

        public uint SequenceID;

        public ushort DX11RecordingMode;

        public ushort TakeType;

        public ushort SliceMode;

        public ushort SWPixelbinning;

        public ushort HWPixelbinning;

        public ushort KV;

        public ushort MA;

        public ushort XrayPulseWidth;

        public ushort AecEnabled;

        public ushort TripodPosition;

        public ushort IrisDiaphragmPos;

        public ushort GreyFilterState;

        public string strDX89SerialNo;

        public string strP2KSerialNo;

        public ushort DiaphragmType;

        public ushort SensorType;

        public ushort GeoCalibID;

        public int CollLeftPos;

        public int CollRightPos;

        public int CollUpperPos;

        public int CollLowerPos;

        public int CollFilterPos;

        public ushort JawRegion;

        public ushort RotationCenter;

        public ushort TotalDose;

        public uint DoseAreaProduct;

        public ushort NoOfPreDarkPartImages;

        public ushort NoOfPostDarkPartImages;

        /// <summary>
        /// MaxValue and -1 mark fields as not yet set. GreyFilterState starts at 1, and SessionID
        /// gets eleven zeroed slots.
        /// </summary>
        public CIMGCBInfoData()
        {
            PartImageNo = ushort.MaxValue;
            SessionID = new ushort[11];
            TimeStamp = 0u;
            StartAngle = 0;
            AngleFactor = 0;
            GreyFilterState = 1;
            DiaphragmType = ushort.MaxValue;
            SensorType = 0;
            GeoCalibID = 0;
            CollLeftPos = -1;
            CollRightPos = -1;
            CollUpperPos = -1;
            CollLowerPos = -1;
            CollFilterPos = -1;
            JawRegion = ushort.MaxValue;
            RotationCenter = ushort.MaxValue;
            TotalDose = ushort.MaxValue;
            DoseAreaProduct = uint.MaxValue;
            NoOfPreDarkPartImages = 0;
            NoOfPostDarkPartImages = 0;
        }

        public double GetProjectionTimeStamp()
        {
            // TimeStamp is scaled by 2e-05, so a TimeStamp of 100000 adds 2.0 to the offset.
            return GetTimeStampOffset() + TimeStamp * 2e-05;
        }

        public double GetStartTimeStamp()
        {
            // A positive StartAngle is used directly. Otherwise AngleFactor drives an
            // interpolation between the end time and the projection time.
            if (StartAngle > 0)
            {
                return GetTimeStampOffset() + StartAngle;
            }
            if (AngleFactor > 0)
            {
                double weight = 1.0;
                if (NoOfPartImages != PartImageNo)
                {
                    // With PartImageNo 1 the weight is 0, so the projection time is returned. When
                    // PartImageNo equals NoOfPartImages the weight stays 1, so the
                    // AngleFactor-based time is returned.
                    weight = (1.0 - PartImageNo) / (double)(NoOfPartImages - PartImageNo);
                }
                double projectionTimeStamp = GetTimeStampOffset() + TimeStamp * 2e-05;
                return (GetTimeStampOffset() + AngleFactor) * weight + (1.0 - weight) * projectionTimeStamp;
            }
            // This is reached only when StartAngle and AngleFactor are both zero.
            return 0.0;
        }

        public double GetEndTimeStamp()
        {
            return GetTimeStampOffset() + AngleFactor;
        }

        public double GetTimeStampOffset()
        {
            double partImageInterval;
            // Below 500 is pulse mode, the same threshold IsPulseMode uses. The interval between
            // part images is taken as the spread from StartAngle to AngleFactor divided by the
            // gaps between images.
            if (XrayPulseWidth < 500)
            {
                partImageInterval = 71.43;
                ushort noOfPartImages;
                if ((noOfPartImages = NoOfPartImages) > 1)
                {
                    ushort angleFactor = AngleFactor;
                    ushort startAngle = StartAngle;
                    if (angleFactor > startAngle && angleFactor > 0)
                    {
                        // For example, StartAngle 100, AngleFactor 1000 and 10 images give 900 / 9
                        // = 100. With XrayPulseWidth 200, the offset is 71.43 - 100 - 50 + 10 =
                        // -68.57.
                        partImageInterval = (double)(angleFactor - startAngle) / (double)(noOfPartImages - 1);
                        // Intervals outside 10 to 142.86 fall back to the default of 71.43.
                        if (partImageInterval > 142.86 || partImageInterval < 10.0)
                        {
                            partImageInterval = 71.43;
                        }
                    }
                }
                // With the default interval this reduces to -35.715 + XrayPulseWidth * 0.05.
                return 71.43 - partImageInterval - partImageInterval * 0.5 + XrayPulseWidth * 0.05;
            }
            // Non-pulse mode always uses this fixed offset.
            return -14.25;
        }

        public bool Is5x5Mode()
        {
            // With the constructor defaults both collimator positions are -1, so the difference is
            // 0 and only the GeoCalibID range 11 to 15 decides.
            if (GeoCalibID >= 11 && GeoCalibID <= 15 && CollLeftPos - CollRightPos < 25000)
            {
                return true;
            }
            return false;
        }

        public bool IsPulseMode()
        {
            return XrayPulseWidth < 500;
        }
    }

    public class CIMGCBCorrectionInfo
    {
        public StringCollection Data;

        public CIMGCBCorrectionInfo()
        {
            // Data is created empty here, so callers can add to it without a null check.
            Data = new StringCollection();
        }
    }

    public partial class IMGReaderWrapper
    {
        private CIMGCBInfoData m_CBInfo;

        private CIMGCBCorrectionInfo m_cbCorretedTag;

        private ushort[] imagedata;

        public void Open(string filename)
        {
            try
            {
                // Any exception from reading or parsing is rethrown as a plain Exception. Only its
                // message is kept, appended directly after the file name with no separator.
                Open(File.ReadAllBytes(filename));
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                throw new Exception("Unable to open .img file: " + filename + message);
            }
        }

        public CIMGCBInfoData GetCBTag()
        {
            return m_CBInfo;
        }

        public CIMGCBCorrectionInfo GetCBCorrectionInfo()
        {
            return m_cbCorretedTag;
        }

        public ushort[] GetImageData()
        {
            // Callers receive the stored array reference itself, so any change they make is seen
            // by later callers.
            return imagedata;
        }
    }
}
