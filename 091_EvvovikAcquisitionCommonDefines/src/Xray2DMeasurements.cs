using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    ///
    /// </summary>
    [Serializable]
    public class Xray2DMeasurements
    {
        /// <summary>
        /// 
        /// </summary>
        public Boolean IsAcceptance { get; set; }
        
        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "RadiationFieldPanResult")]
        public TestResult RadiationFieldPanResult { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "RadiationFieldCephResult")]
        public TestResult RadiationFieldCephResult { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "RadiationFieldTsaResult")]
        public TestResult RadiationFieldTsaResult { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "HighContrastPanResult")]
        public TestResult HighContrastPanResult { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "HighContrastCephResult")]
        public TestResult HighContrastCephResult { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "HighContrastTsaResult")]
        public TestResult HighContrastTsaResult { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "LowContrastPanResult")]
        public TestResult LowContrastPanResult { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "LowContrastCephResult")]
        public TestResult LowContrastCephResult { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "LowContrastTsaResult")]
        public TestResult LowContrastTsaResult { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "LinePairResolutionPanResult")]
        public TestResult LinePairResolutionPanResult { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "LinePairResolutionCephResult")]
        public TestResult LinePairResolutionCephResult { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "LinePairResolutionTsaResult")]
        public TestResult LinePairResolutionTsaResult { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "ArtefactsVisiblePanResult")]
        public TestResult ArtefactsVisiblePanResult { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "ArtefactsVisibleCephResult")]
        public TestResult ArtefactsVisibleCephResult { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "ArtefactsVisibleTsaResult")]
        public TestResult ArtefactsVisibleTsaResult { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "ExposureKVPan")]
        public Double ExposureKVPan { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "ExposureKVCeph")]
        public Double ExposureKVCeph { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "ExposureKVTsa")]
        public Double ExposureKVTsa { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "ExposureMAPan")]
        public Double ExposureMAPan { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "ExposureMACeph")]
        public Double ExposureMACeph { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "ExposureMATsa")]
        public Double ExposureMATsa { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "SerialNumberPhantomPan")]
        public String SerialNumberPhantomPan { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "SerialNumberPhantomCeph")]
        public String SerialNumberPhantomCeph { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "SerialNumberPhantomTsa")]
        public String SerialNumberPhantomTsa { get; set; }

        #region constructor
        /// <summary>
        /// 
        /// </summary>
        public Xray2DMeasurements()
        {
        }
        #endregion
    }
}
