using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvovik.Api.AppServices.Latest.Types.Environment
{
    /// <summary>
    /// SiteInformation supported from 2.0.0.0
    /// </summary>
    public class SiteInformation
    {
        /// <summary>
        /// The name of the site e.g. "Joe Style Dental"
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Optional additional information. Essentially an info string which can be displayed in parallel to the site name.
        /// </summary>
        public string AdditionalInfo { get; set; }

        /// <summary>
        /// The street and housenumber of the site e.g. "424 Fake Rd. 9"
        /// </summary>
        public string Street { get; set; }

        /// <summary>
        /// The zipcode of the city the site belongs to e.g. "12345"
        /// </summary>
        public string Zip { get; set; }

        /// <summary>
        /// The city where the site is located e.g. "Funkytown"
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// The country the site is located in e.g. "USA"
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// Phone number
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// Fax number
        /// </summary>
        public string Fax { get; set; }

        /// <summary>
        /// The website of the site
        /// </summary>
        public string WebAddress { get; set; }

        /// <summary>
        /// E-Mail address
        /// </summary>
        public string EMail { get; set; }

        /// <summary>
        /// Holds only a file name; nothing in this class loads or checks the file, so an empty or
        /// null value is passed on as is. It is the one field here without a summary, and unlike
        /// the other text fields it carries no example value.
        /// </summary>
        public string LogoFilename { get; set; }

        /// <summary>
        /// Flag if lab is ADA Licence
        /// </summary>
        public bool IsAda { get; set; }

        /// <summary>
        /// Flag if lab is FDI Licence
        /// </summary>
        public bool IsFdi { get; set; }

        /// <summary>
        /// format of site info 
        /// </summary>
        /// <remarks>If set to null this means that no format is set and client should use default format\n
        /// Valid formats are: json</remarks>
        public string Format { get; set; }

        /// <summary>
        /// formatted site inforamation
        /// </summary>
        /// <remarks>If set to null this means that no format is set and client should use default format</remarks>
        public IEnumerable<string> FormattedSiteInfo { get; set; }

    }
}
