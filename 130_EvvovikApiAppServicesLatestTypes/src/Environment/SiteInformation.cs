using System.Collections;
using System.Collections.Generic;

namespace Evvovik.Api.AppServices.Latest.Types.Environment
{
    /// <summary>
    /// Postal and contact details of the site, all plain strings; IsAda and IsFdi are separate
    /// flags, so both or neither can be set.
    /// </summary>
    public class SiteInformation
    {
        public string Name { get; set; }

        public string AdditionalInfo { get; set; }

        public string Street { get; set; }

        public string Zip { get; set; }

        public string City { get; set; }

        public string Country { get; set; }

        public string Phone { get; set; }

        public string Fax { get; set; }

        public string WebAddress { get; set; }

        public string EMail { get; set; }

        public string LogoFilename { get; set; }

        /// <summary>
        /// indicates whether this XMySite implementation conforms dentistry like ADA
        /// </summary>
        public bool IsAda { get; set; }

        /// <summary>
        /// indicates whether this XMySite implementation conforms dentistry like FDI
        /// </summary>
        public bool IsFdi { get; set; }

        /// <summary>
        /// This defines the format of the values returned by <see cref="FormattedSiteInfo"/>.
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// Provides site information in a consistant same style
        /// </summary>
        public IEnumerable<string> FormattedSiteInfo { get; set; }
    }

}
