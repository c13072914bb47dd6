namespace Evvovik.DeviceManager.API.V1.Common.Settings
{
    using System.Globalization;
    using System.Xml.Serialization;

    /// <summary>
    /// Provides settings related to the region info.
    /// </summary>
    public class RegionSettings : ISettingsObject
    {
        /// <summary>
        /// Gets or sets the persisted region info.
        /// </summary>
        /// <remarks>
        /// Corresponds to the <see cref="RegionInfo.TwoLetterISORegionName" /> property.
        /// </remarks>
        public string RegionInfoCode { get; set; }

        /// <summary>
        /// Gets a <see cref="RegionInfo"/> that represents the current region.
        /// </summary>
        [XmlIgnore]
        public RegionInfo RegionInfo
        {
            get
            {
                RegionInfo result;
                if (!string.IsNullOrEmpty(this.RegionInfoCode))
                {
                    try
                    {
                        // A code that RegionInfo rejects, including a neutral or unknown name, is
                        // swallowed and read as null.
                        result = new RegionInfo(this.RegionInfoCode);
                    }
                    catch 
                    {
                        result = null;
                    }
                }
                else
                {
                    return null;
                }

                return result;
            }

            set
            {
                // Only the two-letter region name is stored; reading rebuilds a RegionInfo from
                // it.
                this.RegionInfoCode = value?.TwoLetterISORegionName;
            }
        }

        /// <summary>
        /// Gets a value indicating if <see cref="RegionInfo"/> is defined.
        /// </summary>
        [XmlIgnore]
        public bool HasRegionInfo => !string.IsNullOrEmpty(this.RegionInfoCode);
        
        /// <inheritdoc />
        [XmlIgnore]
        public string SettingsTypeIdentifier => Name;

        /// <summary>
        /// A type identifier.
        /// </summary>
        public const string Name = "Region";
        
        /// <inheritdoc />
        public override string ToString()
        {
            return this.SettingsTypeIdentifier + " | " + this.RegionInfoCode;
        }
    }
}
