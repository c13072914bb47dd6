/*
 * Builds a read-only metadata snapshot for one acquisition from a recording-begin record, an
 * optional recording-end record and the external sink settings. Every property is set once in the
 * constructor and has a private setter. Along the way it falls back to defaults for a missing
 * patient GUID and end record, scales the kV and mA values, derives the exposure, flags
 * quality-control and volume sequences, combines the date and time strings, and formats the device
 * software version.
 */
using System;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.DICOMDataSink
{
    public partial class DICOMDataSinkInternalParameter
    {
        
        public DICOMDataSinkInternalParameter(RecordingBeginV2 imgBegin, RecordingEnd imageEnd, DICOMDataSinkParameter extParameter, double[] origin, int totalImages,IRoi collimatorRoi, DateTime lastCalibration, float peakKv)
        {
            ExternalParameter = extParameter;
            Origin = origin;
            
            OrderID = imgBegin.General.OrderID;
            if (string.IsNullOrEmpty(imgBegin.General.PatientGUID))
            {
                // A null or empty patient GUID is replaced with a fixed placeholder, so PatientID
                // is never empty.
                PatientID = "nn";
            }
            else
            {
                PatientID = imgBegin.General.PatientGUID;
            }
            DeviceSerial = imgBegin.Device.DeviceSerialNo;
            SensorType = imgBegin.Image.Technology;
            SequenceID = (int) imgBegin.Image.SequenceID;
           
            // The raw KV is scaled by 0.01 (7000 becomes 70.0), and the larger of that and the
            // passed peakKv is kept.
            PeakKV = Math.Max(peakKv, imgBegin.Image.KV * 0.01f);
            // The raw MA is scaled by 0.01 and truncated, so 850 gives 8.
            TubeCurrent_mA = (int) (imgBegin.Image.MA * 0.01f);
            // Without an end record, the exposure time defaults to 15000 ms.
            ExposureTime_mSec = imageEnd != null?(int) imageEnd.Dose.XrayDuration:15000;
            // Integer arithmetic truncates: 8 mA at 15000 ms gives 120000 / 1000 = 120 mAs.
            Exposure_mAs = TubeCurrent_mA * ExposureTime_mSec / 1000;
            TotalImages = totalImages;
            IsQualityControl = CheckIsQualityControl(imgBegin.Image.ProgramNr);
            // The preselected program number is checked only when the actual program number was
            // not recognised.
            if (!IsQualityControl)
            {
                IsQualityControl = CheckIsQualityControl(imgBegin.Image.PreselProgramNr);
            }

            IsFBPReko = CheckVolume(SequenceID);
            CollimatorRoi = collimatorRoi;

            // DateTime.Parse uses the current culture and throws FormatException on unparsable
            // text; the date comes from TakeDate and the time from TakeTime, and sub-second parts
            // are dropped.
            var dateTimeString = DateTime.Parse(imgBegin.Image.TakeDate);
            var timeString = DateTime.Parse(imgBegin.Image.TakeTime);
            var acquisitionDateTime = new DateTime(dateTimeString.Year, dateTimeString.Month, dateTimeString.Day, timeString.Hour, timeString.Minute, timeString.Second);

            AcqDateTime = acquisitionDateTime;
            LastCalibration = lastCalibration;
            
            StationName = imgBegin.General.PCName;
            // SWVersionDevice packs two numbers: the remainder mod 32 comes first and the quotient
            // last, so 70 with revision 3 gives "6.3.2".
            SwVersionDevice = $"{imgBegin.Device.SWVersionDevice%32}.{imgBegin.Device.SWRevisionDevice}.{imgBegin.Device.SWVersionDevice/32}";
            FilterType = imgBegin.Diaphragm.FilterType;
            
        }

        public DateTime AcqDateTime { get; private set; }

        public IRoi CollimatorRoi { get; private set; }

        public string DeviceSerial { get; private set; }

        public int Exposure_mAs { get; private set; }

        public int ExposureTime_mSec { get; private set; }


        public DICOMDataSinkParameter ExternalParameter { get; private set; }
        public P2K_EO_FCTID_TYPE FilterType { get; private set; }

        public bool IsFBPReko { get; private set; }

        public bool IsQualityControl { get; private set; }

        public DateTime LastCalibration { get; private set; }

        public string OrderID { get; private set; }

        public double[] Origin { get; private set; }

        public string PatientID { get; private set; }

        public float PeakKV { get; private set; }

        public DEVICE_TECHNOLOGY_DESCRIPTION SensorType { get; private set; }

        public int SequenceID { get; private set; }

        public string StationName { get; private set; }

        public string SwVersionDevice { get; private set; }

        public int TotalImages { get; private set; }

        public int TubeCurrent_mA { get; private set; }

        /// <summary>
        /// Returns true for IDs 50001 through 58999 inclusive and for exactly 59600 and 59601.
        /// </summary>
        private bool CheckVolume(int sequenceId)
        {
            return (sequenceId > 50000 && sequenceId < 59000) || sequenceId == 59600 || sequenceId == 59601;
        }
    }
}
