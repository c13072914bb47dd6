/*
 * Stores the result of a 3D constancy test report: flags for a monthly and a yearly test, the dose
 * measurement instrument as text, and a Xray3DDin68161Measurements set created with IsAcceptance
 * false. Like the acceptance report, it sets version 2.0, its own report type and a new footer,
 * but it derives from ReportDataResult directly.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// 
    /// </summary>
    [Serializable]
    public class ReportDataResultThreeDDin6868ConstancyTest : ReportDataResult
    {
        ///<summary>
        /// 
        ///</summary>
        [XmlElement(ElementName = "IsMonthlyConstancyTest")]
        public Boolean IsMonthlyConstancyTest { get; set; }

        ///<summary>
        /// 
        ///</summary>
        [XmlElement(ElementName = "IsYearlyConstancyTest")]
        public Boolean IsYearlyConstancyTest { get; set; }

        ///<summary>
        /// 
        ///</summary>
        [XmlElement(ElementName = "DoseInstrumentOfMeasurementRepro")]
        public String DoseInstrumentOfMeasurementRepro { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public Xray3DDin68161Measurements Measurements =
            new Xray3DDin68161Measurements { IsAcceptance = false };

        /// <summary>
        /// 
        /// </summary>
        public ReportDataResultThreeDDin6868ConstancyTest()
        {
            // These run after the base constructor, so they take precedence; the footer starts
            // with every field empty.
            Version = 2.0;
            ReportType = ReportTypes.THREED_DIN_CONSTANCY;
            Footer = new ReportFooter();
        }
    }
}
