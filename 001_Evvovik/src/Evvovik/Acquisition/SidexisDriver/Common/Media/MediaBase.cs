/*
 * Turns recording XML into typed begin and end records and copies patient, tooth and acquisition
 * values into one GeneralAcquisitionInfo instance that lives as long as the object. The three fill
 * methods deserialize through XmlHelper and then write over fields of that shared instance, so
 * fields set by more than one of them, such as FileSize and ImageWritten, keep whatever the last
 * call wrote. CalculateIntegrityHash separately returns an MD5 digest of image bytes as lowercase
 * hex.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DTOs;
using Evvovik.Acquisition.Common.Utils;
using Evvovik.Acquisition.SidexisDriver.Common.Helper;
using Evvovik.Api.AppServices.Latest.Common.Constants;
using Evvovik.Api.AppServices.Latest.Types.Media;

namespace Evvovik.Acquisition.SidexisDriver.Common.Media
{
    public class MediaBase
    {
        /// <summary>
        /// These public fields are set to new empty objects in the constructor, so they are
        /// non-null unless a caller replaces them.
        /// </summary>
        public ScanDataDTO ScanDataDTO;
        public DataProcessingDTO DataProcessingDTO;

        /// <summary>
        /// Until the matching fill method runs, these hold the empty records the constructor
        /// creates.
        /// </summary>
        public RecordingBeginV2 ImageBeginV2 { get; private set; }
        public RecordingBeginV1 ImageBeginV1 { get; private set; }
        public string PatientGuid { get; private set; }

        public GeneralAcquisitionInfo GeneralAcquisitionInfo { get; }

        public MediaBase()
        {
            ScanDataDTO = new ScanDataDTO();
            DataProcessingDTO = new DataProcessingDTO();
            ImageBeginV2 = new RecordingBeginV2();
            ImageBeginV1 = new RecordingBeginV1();

            // No fill method here sets Comment, so it keeps this default.
            GeneralAcquisitionInfo = new GeneralAcquisitionInfo()
            {
                Comment = IncisalVals.Unknown
            };
        }

        /// <summary>
        /// Fills the shared info from a version 2 begin record and keeps the parsed record in
        /// ImageBeginV2; any null nested element (Patient, Tooth, Acquisition) raises a
        /// NullReferenceException.
        /// </summary>
        public void FillAcquisitionInfoFromImageBeginV2(string xmlImgBeginV2)
        {
            this.ImageBeginV2 = XmlHelper<RecordingBeginV2>.DeserializeFromXml(xmlImgBeginV2);

            GeneralAcquisitionInfo.FirstName = ImageBeginV2.Patient.FirstName;
            GeneralAcquisitionInfo.LastName = ImageBeginV2.Patient.LastName;

            long dob = this.ImageBeginV2.Patient.DOB;
            // DOB packs the day in its value modulo 32 and the year in the quotient, e.g. 64463
            // gives year 2014 and day 15; with BirthMonth 3 the string is "2014_3_15".
            long day = dob % 32;
            int year = (int) Math.Abs(dob / 32);
            long month = this.ImageBeginV2.Patient.BirthMonth;
            string sDoB = $"{year}_{month}_{day}";

            GeneralAcquisitionInfo.PatientBirthDay = sDoB;

            GeneralAcquisitionInfo.IncisalType = (int) ImageBeginV2.Tooth.ToothNumber;
            GeneralAcquisitionInfo.IntraoralSide = (int) ImageBeginV2.Tooth.ImageSide;
            GeneralAcquisitionInfo.ToothDescription = ImageBeginV2.Tooth.Position.Description;

            GeneralAcquisitionInfo.BitsPerPixel = (int) this.ImageBeginV2.Acquisition.BitsPerPixel;
            GeneralAcquisitionInfo.ScanResolutionHorizontalUm = (double) ImageBeginV2.Acquisition.SpacingX;
            GeneralAcquisitionInfo.ScannerDeviceType = (int)this.ImageBeginV2.Acquisition.DevicePropertyID;

            string acquisitionDate = ImageBeginV2.Acquisition.Date;
            string acquisitionTime = ImageBeginV2.Acquisition.Time;
            // Date and time are joined with a space and parsed with the current culture, so text
            // that does not parse throws a FormatException.
            DateTime acquired = DateTime.Parse(string.Format("{0} {1}", acquisitionDate, acquisitionTime));
            GeneralAcquisitionInfo.AcquisitionDateTime = acquired;

            this.PatientGuid = ImageBeginV2.Patient.ID;
        }

        public void FillAcquisitionInfoFromImageEnd(string xmlImgEnd)
        {
            // Only the file size and written flag come from the end record; values set by a begin
            // method are overwritten.
            var imgEnd = XmlHelper<RecordingEnd>.DeserializeFromXml(xmlImgEnd);
            GeneralAcquisitionInfo.FileSize = (int) imgEnd.Image.SimpleImageDataFileSize;
            if (imgEnd.Image.ImageDataWritten != 0)
            {
                GeneralAcquisitionInfo.ImageWritten = true;
            }
            else
            {
                GeneralAcquisitionInfo.ImageWritten = false;
            }
        }

        /// <summary>
        /// Version 1 counterpart: the same fields come from differently named elements, with
        /// spacing and device type rescaled.
        /// </summary>
        public void FillAcquisitionInfoFromImageBeginV1(string xmlImgBeginV1)
        {
            this.ImageBeginV1 = XmlHelper<RecordingBeginV1>.DeserializeFromXml(xmlImgBeginV1);

            GeneralAcquisitionInfo.FirstName = ImageBeginV1.PatientInfo.FirstName;
            GeneralAcquisitionInfo.LastName = ImageBeginV1.PatientInfo.LastName;

            long dob = ImageBeginV1.PatientInfo.DOB;
            long day = dob % 32;
            int year = (int) Math.Abs(dob / 32);
            long month = ImageBeginV1.PatientInfo.BirthMonth;
            string sDoB = $"{year}_{month}_{day}";

            GeneralAcquisitionInfo.PatientBirthDay = sDoB;

            GeneralAcquisitionInfo.IncisalType = (int) ImageBeginV1.Info.ToothNumber;
            GeneralAcquisitionInfo.IntraoralSide = (int) ImageBeginV1.Info.IntraoralSide;

            GeneralAcquisitionInfo.BitsPerPixel = (int) ImageBeginV1.Acquisition.BitsPerPixel;
            // The raw horizontal spacing is divided by 100, so 2000 becomes 20.0.
            GeneralAcquisitionInfo.ScanResolutionHorizontalUm =
                (ImageBeginV1.Acquisition.SizeXSpacing / 100d);
            // Truncating division by 100 drops the last two digits, e.g. 1203 becomes 12.
            GeneralAcquisitionInfo.ScannerDeviceType = (int) (ImageBeginV1.Acquisition.DeviceType / 100);
            GeneralAcquisitionInfo.FileSize = (int) ImageBeginV1.Acquisition.SimpleImageDataFileSize;

            string acquisitionDate = ImageBeginV1.Acquisition.Date;
            string acquisitionTime = ImageBeginV1.Acquisition.Time;
            DateTime acquired = DateTime.Parse(string.Format("{0} {1}", acquisitionDate, acquisitionTime));
            GeneralAcquisitionInfo.AcquisitionDateTime = acquired;

            // In version 1 the patient identifier comes from the header and not the patient
            // element.
            this.PatientGuid = ImageBeginV1.Header.PatientID;

            GeneralAcquisitionInfo.FileSize = (int) ImageBeginV1.Acquisition.SimpleImageDataFileSize;
            // Vertical spacing is divided by 100000, not the 100 used for horizontal.
            GeneralAcquisitionInfo.ScanResolutionVerticalUm =
                ImageBeginV1.Acquisition.SizeYSpacing / 100000d;

            if (ImageBeginV1.Acquisition.ImageDataWritten != 0)
            {
                GeneralAcquisitionInfo.ImageWritten = true;
            }
            else
            {
                GeneralAcquisitionInfo.ImageWritten = false;
            }
        }

        /// <summary>
        /// Calculates the MD5 hash for the provided data array as lower case hexadecimal string.
        /// </summary>
        /// <param name="imageData"></param>
        /// <returns></returns>
        public string CalculateIntegrityHash(byte[] imageData)
        {
            string hash;
            // The using block disposes the MD5 instance once the digest is computed.
            using (MD5 md5 = MD5.Create())
            {
                byte[] hashBytes = md5.ComputeHash(imageData);
                // A 16-byte MD5 digest becomes a 32-character string.
                hash = HasBytesToString(hashBytes);
            }

            return hash;
        }

        /// <summary>
        /// Converts byte array to string representation.
        /// </summary>
        /// <param name="hashBytes">The hash bytes.</param>
        /// <returns>The string representation.</returns>
        protected string HasBytesToString(byte[] hashBytes)
        {
            StringBuilder bytesString = new StringBuilder();
            byte c;
            for (int i = 0; i < hashBytes.Length; i++)
            {
                c = hashBytes[i];
                // The x2 format pads each byte to two lowercase hex digits, so 10 becomes "0a"; an
                // empty array gives an empty string.
                bytesString.Append(string.Format("{0:x2}", c));
            }

            return bytesString.ToString();
        }
    }
}
