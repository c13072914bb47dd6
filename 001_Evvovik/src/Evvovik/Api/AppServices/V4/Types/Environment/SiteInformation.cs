using System.Collections.Generic;

namespace Evvovik.Api.AppServices.V4.Types.Environment
{
    /// <summary>
    /// Represents a lanvirio customer (dental office, hospital, ...)
    /// where the device (and this app) runs.
    /// </summary>
    public class SiteInformation
    {
        /// <summary>
        /// Every field here starts out null (or false for the two flags), and no setter checks or
        /// normalizes its value. Consumers must treat any string as possibly null, not only empty.
        /// </summary>
        private string _name;
        private string _additionalInfo;
        private string _street;
        private string _zip;
        private string _city;
        private string _country;
        private string _phone;
        private string _fax;
        private string _webAddress;
        private string _email;
        private string _logoFilename;
        /// <summary>
        /// IsAda and IsFdi are independent flags. This type does not keep them mutually exclusive,
        /// so both or neither may be true, and readers must decide how to handle those
        /// combinations.
        /// </summary>
        private bool _isAda;
        private bool _isFdi;
        /// <summary>
        /// Format is stored alongside FormattedSiteInfo, but nothing in this type derives one from
        /// the other. Changing Format does not update FormattedSiteInfo.
        /// </summary>
        private string _format;
        /// <summary>
        /// The sequence reference is stored as given. A lazily evaluated enumerable may be
        /// re-evaluated on every enumeration, and a null value stays null.
        /// </summary>
        private IEnumerable<string> _formattedSiteInfo;

        /// <summary>
        /// The Site's Name
        /// </summary>
        public string Name { get => _name; set => _name = value; }

        /// <summary>
        /// May be additional info
        /// </summary>
        public string AdditionalInfo { get => _additionalInfo; set => _additionalInfo = value; }

        /// <summary>
        /// Street
        /// </summary>
        public string Street { get => _street; set => _street = value; }

        /// <summary>
        /// Zip
        /// </summary>
        public string Zip { get => _zip; set => _zip = value; }

        /// <summary>
        /// Country
        /// </summary>
        public string Country { get => _country; set => _country = value; }

        /// <summary>
        /// Phone number
        /// </summary>
        public string Phone { get => _phone; set => _phone = value; }

        /// <summary>
        /// Fax
        /// </summary>
        public string Fax { get => _fax; set => _fax = value; }

        /// <summary>
        /// A web address
        /// </summary>
        public string WebAddress { get => _webAddress; set => _webAddress = value; }

        /// <summary>
        /// An e-mail address
        /// </summary>
        public string EMail { get => _email; set => _email = value; }

        /// <summary>
        /// A logo filename, relative to ProgramData\Lanvirio Dental
        /// </summary>
        public string LogoFilename { get => _logoFilename; set => _logoFilename = value; }

        /// <summary>
        /// is the system tooth numbering ADA?
        /// </summary>
        public bool IsAda { get => _isAda; set => _isAda = value; }

        /// <summary>
        /// is the system tooth numbering FDI?
        /// </summary>
        public bool IsFdi { get => _isFdi; set => _isFdi = value; }


        /// <summary>
        /// City
        /// </summary>
        public string City { get => _city; set => _city = value; }

        /// <summary>
        /// A format string e.g. used for pdf reports
        /// </summary>
        public string Format { get => _format; set => _format = value; }

        /// <summary>
        /// The formatted Site Info
        /// </summary>
        public IEnumerable<string> FormattedSiteInfo { get => _formattedSiteInfo; set => _formattedSiteInfo = value; }
    }
}
