#pragma warning disable 1591 // mute missing api documentation warning
#pragma warning restore 1591

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// Warning! Serialization has been copied in AcquisitionUtils.CopyDINResult() because its not trivial to make this object serializable, since some referenced Params and ROIs can't be serialized
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(QualityCheckEvvovik3DResult))]
    public class QualityCheckEvvovik3DRecoResult : QualityCheck3DResult
    {

        /// <summary>
        /// Matches the class name.
        /// </summary>
        public override string OrderResultType
        {
            get
            {
                return "QualityCheckEvvovik3DRecoResult";
            }
        }

        [XmlElement(ElementName = "CheckProjImageNo")]
        public int CheckProjImageNo;

        /// <summary>
        /// Quality checker creates a roi in the QC projection imagefor evaluation
        /// </summary>
        [XmlElement(ElementName = "ProjImageRoi")]
        public RoiBaseClass ProjImageRoi = new RoiBaseClass();

        /// <summary>
        /// Represents grey levels
        /// </summary>
        [XmlElement(ElementName = "ProjImageQualityParam")]
        public ParamBaseClass ProjImageQualityParam = new ParamBaseClass();

        /// <summary>
        /// ROI for the larger ball
        /// </summary>
        [XmlElement(ElementName = "ContrastROI1")]
        public RoiBaseClass ContrastROI1 = new RoiBaseClass();

        /// <summary>
        /// ROI for the smaller ball
        /// </summary>
        [XmlElement(ElementName = "ContrastROI2")]
        public RoiBaseClass ContrastROI2 = new RoiBaseClass();

        /// <summary>
        /// Represents low contrast
        /// </summary>
        [XmlElement(ElementName = "ContrastQualityParam")]
        public ParamBaseClass ContrastQualityParam = new ParamBaseClass();
      
        /// <summary>
        /// ROI for calculating the modulation transfer function at 10% (Param MTF10QualityParam)
        /// </summary>
        [XmlElement(ElementName = "MTF10_ROI")]
        public RoiBaseClass MTF10_ROI = new RoiBaseClass();

        /// <summary>
        /// Modulation transfer function at 10%
        /// </summary>
        [XmlElement(ElementName = "MTF10QualityParam")]
        public ParamBaseClass MTF10QualityParam = new ParamBaseClass();

        /// <summary>
        /// ROI for SNR
        /// </summary>
        [XmlElement(ElementName="SNR_ROI")]
        public RoiBaseClass SNR_ROI = new RoiBaseClass();

        [XmlElement(ElementName = "SNRQualityParam")]
        public ParamBaseClass SNRQualityParam = new ParamBaseClass();

        /// <summary>
        /// Calibration factor (grey value => mm)
        /// </summary>
        [XmlElement(ElementName = "LengthMeasurementQualityParam")]
        public ParamBaseClass LengthMeasurementQualityParam = new ParamBaseClass();
       
        /// <summary>
        /// Calibration factor (grey value => µGy)
        /// </summary>
        [XmlElement(ElementName = "DoseMeasurementQualityParam")]
        public ParamBaseClass DoseMeasurementQualityParam = new ParamBaseClass();

        /// <summary>
        /// X position (in mm) of slice to inspect, mm coordinates
        /// </summary>
        [XmlElement(ElementName = "SlicePosX")]
        public double SlicePosX;

        /// <summary>
        /// Y position of slice to inspect, mm coordinates
        /// </summary>
        [XmlElement(ElementName = "SlicePosY")]
        public double SlicePosY;

        /// <summary>
        /// Z position of slice to inspect, mm coordinates
        /// </summary>
        [XmlElement(ElementName = "SlicePosZ")]
        public double SlicePosZ;

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="copyFrom"></param>
        public QualityCheckEvvovik3DRecoResult(QualityCheckEvvovik3DRecoResult copyFrom)
        {
            if (copyFrom == null) throw new ArgumentNullException("copyFrom");
            this.CheckProjImageNo = copyFrom.CheckProjImageNo;
            this.ProjImageRoi = copyFrom.ProjImageRoi;
            this.ProjImageQualityParam = copyFrom.ProjImageQualityParam;
            this.SlicePosX = copyFrom.SlicePosX;
            this.SlicePosY = copyFrom.SlicePosY;
            this.SlicePosZ = copyFrom.SlicePosZ;
            this.ContrastROI1 = copyFrom.ContrastROI1;
            this.ContrastROI2 = copyFrom.ContrastROI2;
            this.ContrastQualityParam = copyFrom.ContrastQualityParam;
            this.MTF10_ROI = copyFrom.MTF10_ROI;
            this.MTF10QualityParam = copyFrom.MTF10QualityParam;
            this.SNR_ROI = copyFrom.SNR_ROI;
            this.SNRQualityParam = copyFrom.SNRQualityParam;
            this.LengthMeasurementQualityParam = copyFrom.LengthMeasurementQualityParam;
            this.DoseMeasurementQualityParam = copyFrom.DoseMeasurementQualityParam;
        }

        /// <summary>
        /// Needed by XmlSerializer, which requires a public parameterless constructor.
        /// </summary>
        public QualityCheckEvvovik3DRecoResult() { }

        public override string ToString()
        {
            // Labels "GW" and "GWImageNo" stand for the projection image fields; the order of
            // arguments must match the indices.
            return string.Format("GWImageNo: {0}\r\nGWRoi: \r\n{1}\r\nGW:\r\n{2}\r\nSlicePosX: {3}\r\nSlicePosY: {4}\r\nSlicePosZ: {5}\r\nContrastROI1:\r\n{6}\r\nContrastROI2:\r\n{7}\r\nLow Contrast:\r\n{8}\r\nMTF10_ROI:\r\n{9}\r\nMTF10QualityParam:\r\n{10}\r\nSNR_ROI:\r\n{11}\r\nSNRQualityParam:\r\n{12}\r\nLengthMeasurementQualityParam:\r\n{13}\r\nDoseMeasurementQualityParam:\r\n{14}\r\n", CheckProjImageNo, ProjImageRoi, ProjImageQualityParam, SlicePosX, SlicePosY, SlicePosZ, ContrastROI1, ContrastROI2, ContrastQualityParam, MTF10_ROI, MTF10QualityParam, SNR_ROI, SNRQualityParam, LengthMeasurementQualityParam, DoseMeasurementQualityParam);
        }

        public string GetResultString()
        {
            return String.Format("GW:\r\n{0}\r\nLow Contrast:\r\n{1}\r\nMTF10:\r\n{2}\r\nSNR:\r\n{3}", ProjImageQualityParam, ContrastQualityParam,  MTF10QualityParam, SNRQualityParam);
        }

        /// <summary>
        /// Params with Passed null are skipped; if none was performed the result is true.
        /// </summary>
        public bool AllPerformedtestsPassed()
        {
            IEnumerable<ParamBaseClass> paramBases =
                (new List<ParamBaseClass>() { ProjImageQualityParam, ContrastQualityParam, SNRQualityParam, MTF10QualityParam})
                .Where(paramBase => paramBase.Passed != null);
            return paramBases.All(paramBase => (bool)paramBase.Passed);
        }

        /// <summary>
        /// Taken from SimpleSuiteServerRecoResult
        /// </summary>
        /// <param name="paramBases"></param>
        /// <returns></returns>
        protected bool CheckParamBases(List<ParamBaseClass> paramBases)
        {
            bool Passed = true;

            foreach (ParamBaseClass paramBase in paramBases)
            {
                if (paramBase.Passed != null)
                {
                    if ((bool)paramBase.Passed == false)
                    {
                        Passed = (bool)paramBase.Passed;
                    }
                }
            }
            return Passed;
        }
    }
}
