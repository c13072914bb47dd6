using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// 
    /// </summary>
    [Serializable]
    public class ReportFooter
    {
        ///<summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "Manufaturer")]
        public string Manufaturer { get; set; }

        ///<summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "DentalDepot")]
        public string DentalDepot { get; set; }

        ///<summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "DateOfQualityCheck")]
        public DateTime? DateOfQualityCheck { get; set; }

        ///<summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "NameOfTester")]
        public string NameOfTester { get; set; }
    }
}
