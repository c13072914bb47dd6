/*
 * Abstract base of the report results. The XmlInclude list names the subclasses XmlSerializer may
 * meet behind a ReportDataResult, which it writes with xsi:type; XmlType fixes the type name used
 * there. It holds the common report header: id, report type, serials, version, date, operator,
 * device identity and footer.
 */
using System;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines.Interfaces;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.Acquisition.Web.Main.Areas.Service.Models.ViewModels.Reports;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    [XmlInclude(typeof(ReportDataResultAcceptanceTest))]
    [XmlInclude(typeof(ReportDataResultThreeDConstancyTest))]
    [XmlInclude(typeof(ReportDataResultTwoDConstancyTest))]
    [XmlInclude(typeof(ReportDataResultThreeDDin6868ConstancyTest))]
    [XmlType("ReportDataResult")]
    public abstract class ReportDataResult : DataResult
    {
        /// <summary>
        /// A fresh Guid per instance; on deserialization, the value read from the Id element
        /// replaces it.
        /// </summary>
        [XmlElement(ElementName = "Id")]
        public Guid Id = Guid.NewGuid();

        public override string OrderResultType
        {
            get
            {
                return "ReportDataResult";
            }
        }

        /// <summary>
        /// Has no XmlElement attribute, so it is written under its own name; the concrete
        /// subclasses set it in their constructors.
        /// </summary>
        public ReportTypes ReportType;

        [XmlElement(ElementName = "Serials")]
        public ReportSerials Serials = new ReportSerials();

        [XmlElement(ElementName = "Version")]
        public double Version { get; set; }

        [XmlElement(ElementName = "Date")]
        public DateTime Date;

        public string Name { get; set; }

        [XmlElement(ElementName = "Operator")]
        public string Operator { get; set; }

        [XmlElement(ElementName = "XrayDeviceName")]
        public string XrayDeviceName { get; set; }

        [XmlElement(ElementName = "XrayDeviceLocation")]
        public string XrayDeviceLocation { get; set; }

        [XmlElement(ElementName = "XRayDeviceTypePan")]
        public DeviceType XRayDeviceTypePan { get; set; }

        [XmlElement(ElementName = "XRayDeviceTypeCeph")]
        public DeviceType XRayDeviceTypeCeph { get; set; }

        [XmlElement(ElementName = "XRayDeviceTypeTsa")]
        public DeviceType XRayDeviceTypeTsa { get; set; }

        /// <summary>
        /// The element name XRayDeviceTypesThreeD differs from the property name; documents are
        /// matched by the element name.
        /// </summary>
        [XmlElement(ElementName = "XRayDeviceTypesThreeD")]
        public DeviceType XRayDeviceTypeThreeD { get; set; }

        [XmlElement(ElementName = "ImageReproductionTest")]
        public bool ImageReproductionTest { get; set; }

        [XmlElement(ElementName = "Footer")]
        public ReportFooter Footer { get; set; }
    }
}
