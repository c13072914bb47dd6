using Prism.Mvvm;
using XraySiteInformation = Evvovik.Api.AppServices.Latest.Types.Environment.SiteInformation;

namespace Evvovik.DeviceManager.API.Internal.Xray
{
    /// <summary>
    /// Represents basic site information of a patient.
    /// </summary>
    public class SiteInformation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SiteInformation" />
        /// class.
        /// </summary>
        public SiteInformation()
        {
            // Empty strings rather than null, so callers can use Name and Address without null
            // checks.
            this.Name = string.Empty;
            this.Address = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SiteInformation" />
        /// class.
        /// </summary>
        /// <param name="name">The site name.</param>
        /// <param name="address">The address.</param>
        public SiteInformation(string name, string address)
        {
            this.Name = name;
            this.Address = address;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SiteInformation" />
        /// class.
        /// </summary>
        /// <param name="siteInformation">Xray site info.</param>
        public SiteInformation(XraySiteInformation siteInformation)
        {
            this.Name = siteInformation.Name;
            // Joins the formatted site lines with CRLF into one address block; for example, lines
            // "A" and "B" become "A\r\nB".
            this.Address = string.Join("\r\n", siteInformation.FormattedSiteInfo);
        }

        /// <summary>
        /// Gets the site name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the site address.
        /// </summary>
        public string Address { get; }
    }
}
