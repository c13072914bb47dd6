using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// Warning! Serialization has been copied in AcquisitionUtils.CopyDINResult() because its not trivial to make this object serializable, since some referenced Params and ROIs can't be serialized
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(QualityCheckEvvovik3DRecoResultFDA))]
    // ReSharper disable once InconsistentNaming
    public class QualityCheckEvvovik3DRecoResultFDA : QualityCheckEvvovik3DRecoResult
    {

        /// <summary>
        /// MTF-Curve (measured at the spatial resolution ROI)
        /// </summary>
        [XmlElement(ElementName = "MTF")]
        public List<float> MTF;

        /// <summary>
        /// Frequency sample (measured at the spatial resolution ROI)
        /// </summary>
        [XmlElement(ElementName = "FreqSamp")]
        public List<float> FreqSamp;

        /// <summary>
        /// ROI for calculating the grey values of the first contrast material
        /// </summary>
        [XmlElement(ElementName = "ContrastScaleROI1")]
        public RoiBaseClass ContrastScaleROI1 = new RoiBaseClass();

        /// <summary>
        /// ROI for calculating the grey values of the second contrast material
        /// </summary>
        [XmlElement(ElementName = "ContrastScaleROI2")]
        public RoiBaseClass ContrastScaleROI2 = new RoiBaseClass();

        /// <summary>
        /// Represents lowcontrast scale
        /// </summary>
        [XmlElement(ElementName = "ContrastScaleQualityParam")]
        public ParamBaseClass ContrastScaleQualityParam = new ParamBaseClass();

        /// <summary>
        /// Represents image noise
        /// </summary>
        [XmlElement(ElementName = "NoiseQualityParam")]
        public ParamBaseClass NoiseQualityParam = new ParamBaseClass();

        /// <summary>
        /// Represents error to the expected gray value of the first material
        /// </summary>
        [XmlElement(ElementName = "MeanRefMaterial1Param")]
        public ParamBaseClass MeanRefMaterial1Param = new ParamBaseClass();

        /// <summary>
        /// Represents error to the expected gray value of the second material
        /// </summary>
        [XmlElement(ElementName = "MeanRefMaterial2Param")]
        public ParamBaseClass MeanRefMaterial2Param = new ParamBaseClass();

        /// <summary>
        /// ROI for calculating the modulation transfer function at 50% (Param MTF50QualityParam)
        /// </summary>
        [XmlElement(ElementName = "MTF50_ROI")]
        public RoiBaseClass MTF50_ROI = new RoiBaseClass();

        /// <summary>
        /// Modulation transfer function at 50%
        /// </summary>
        [XmlElement(ElementName="MTF50QualityParam")]
        public ParamBaseClass MTF50QualityParam = new ParamBaseClass();
        
        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="copyFrom"></param>
        public QualityCheckEvvovik3DRecoResultFDA(QualityCheckEvvovik3DRecoResultFDA copyFrom)
        {
            // Sets every field itself instead of calling the base copy constructor, so the base
            // default constructor runs first; MTF and FreqSamp are copied into new lists.
            if (copyFrom == null) throw new ArgumentNullException("copyFrom");
            this.MTF = copyFrom.MTF == null ? null : new List<float>(copyFrom.MTF);
            this.FreqSamp = copyFrom.FreqSamp == null ? null : new List<float>(copyFrom.FreqSamp);
            this.CheckProjImageNo = copyFrom.CheckProjImageNo;
            this.ProjImageRoi = copyFrom.ProjImageRoi;
            this.ProjImageQualityParam = copyFrom.ProjImageQualityParam;
            this.SlicePosX = copyFrom.SlicePosX;
            this.SlicePosY = copyFrom.SlicePosY;
            this.SlicePosZ = copyFrom.SlicePosZ;
            this.ContrastROI1 = copyFrom.ContrastROI1;
            this.ContrastROI2 = copyFrom.ContrastROI2;
            this.ContrastQualityParam = copyFrom.ContrastQualityParam;
            this.ContrastScaleROI1 = copyFrom.ContrastScaleROI1;
            this.ContrastScaleROI2 = copyFrom.ContrastScaleROI2;
            this.ContrastScaleQualityParam = copyFrom.ContrastScaleQualityParam;
            this.NoiseQualityParam = copyFrom.NoiseQualityParam;
            this.MeanRefMaterial1Param = copyFrom.MeanRefMaterial1Param;
            this.MeanRefMaterial2Param = copyFrom.MeanRefMaterial2Param;
            this.MTF10_ROI = copyFrom.MTF10_ROI;
            this.MTF10QualityParam = copyFrom.MTF10QualityParam;
            this.MTF50_ROI = copyFrom.MTF50_ROI;
            this.MTF50QualityParam = copyFrom.MTF50QualityParam;
            this.SNR_ROI = copyFrom.SNR_ROI;
            this.SNRQualityParam = copyFrom.SNRQualityParam;
            this.LengthMeasurementQualityParam = copyFrom.LengthMeasurementQualityParam;
            this.DoseMeasurementQualityParam = copyFrom.DoseMeasurementQualityParam;
        }

        public QualityCheckEvvovik3DRecoResultFDA() { }

        /// <summary>
        /// An unset MTF or FreqSamp is printed as empty; values are joined
        /// with "\n" in the current culture.
        /// </summary>
        public override string ToString()
        {
            var MTFMatrix = string.Format("MTF:{0}\r\nFreqSamp:{1}\r\n",
string.Join("\n", (MTF ?? new List<float>()).ToArray().Select(f => f.ToString(CultureInfo.CurrentCulture))),
string.Join("\n", (FreqSamp ?? new List<float>()).ToArray().Select(f => f.ToString(CultureInfo.CurrentCulture))));
            // The MTF block goes in at index 19, between the MTF50 entries and SNR_ROI; argument
            // order must match the indices.
            return string.Format("GWImageNo: {0}\r\nGWRoi: \r\n{1}\r\nGW:\r\n{2}\r\nSlicePosX: {3}\r\nSlicePosY: {4}\r\nSlicePosZ: {5}\r\nContrastROI1:\r\n{6}\r\nContrastROI2:\r\n{7}\r\nLow Contrast:\r\n{8}\r\nContrastScaleROI1:\r\n{9}\r\nContrastScaleROI2:\r\n{10}\r\nContrastScale:\r\n{11}\r\nNoise:\r\n{12}\r\nMeanCTRefMaterial1:\r\n{13}\r\nMeanCTRefMaterial2:\r\n{14}\r\nMTF10_ROI:\r\n{15}\r\nMTF10QualityParam:\r\n{16}\r\nMTF50_ROI:\r\n{17}\r\nMTF50QualityParam:\r\n{18}\r\nModulationTransferFunction:\r\n{19}\r\nSNR_ROI:\r\n{20}\r\nSNRQualityParam:\r\n{21}\r\nLengthMeasurementQualityParam:\r\n{22}\r\nDoseMeasurementQualityParam:\r\n{23}\r\n", CheckProjImageNo, ProjImageRoi, ProjImageQualityParam, SlicePosX, SlicePosY, SlicePosZ, ContrastROI1, ContrastROI2, ContrastQualityParam, ContrastScaleROI1, ContrastScaleROI2, ContrastScaleQualityParam, NoiseQualityParam, MeanRefMaterial1Param, MeanRefMaterial2Param, MTF10_ROI, MTF10QualityParam, MTF50_ROI, MTF50QualityParam, MTFMatrix, SNR_ROI, SNRQualityParam, LengthMeasurementQualityParam, DoseMeasurementQualityParam);
        }
    }
}
