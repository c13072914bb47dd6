/*
 * Stores the result of a 3D acceptance test report: three dose measurements, their average, a flag
 * for whether the dose deviation is within tolerance, and a Xray3DDin68161Measurements set created
 * with IsAcceptance true. The dose values start at 0 and the flag at false until they are filled.
 * The constructor fixes the version, the report type and a new footer on top of what the base
 * class provides.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// 
    /// </summary>
    [Serializable]
    public class ReportDataResultThreeDDin6868AcceptanceTest : ReportDataResultAcceptanceTest
    {
        ///<summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "DoseDeviationInTolerance")]
        public Boolean DoseDeviationInTolerance { get; set; }

        ///<summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "DoseMeasurementFirst")]
        public Double DoseMeasurementFirst { get; set; }

        ///<summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "DoseMeasurementSecond")]
        public Double DoseMeasurementSecond { get; set; }

        ///<summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "DoseMeasurementThird")]
        public Double DoseMeasurementThird { get; set; }

        ///<summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "DoseMeasurementAverage")]
        public Double DoseMeasurementAverage { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public Xray3DDin68161Measurements Measurements =
            new Xray3DDin68161Measurements { IsAcceptance = true };

        //Initialize variables
        /// <summary>
        /// 
        /// </summary>
        public ReportDataResultThreeDDin6868AcceptanceTest()
        {
            // These assignments run after the base constructor, so version 2.0 and the 3D
            // acceptance type take precedence over anything the base set.
            Version = 2.0;
            ReportType = ReportTypes.THREED_DIN_ACCEPTANCE;
            // A fresh footer whose strings are null and whose DateOfQualityCheck has no value, so
            // a new report always has a footer object.
            Footer = new ReportFooter();
        }
    }
}
