namespace Evvovik.DeviceManager.API.V1.Common.Settings
{
    using System;
    using System.Globalization;
    using System.Xml.Serialization;
    using System.Windows;

    /// <summary>
    /// Provides settings related to the culture info.
    /// </summary>
    public class LanguageSettings : ISettingsObject
    {
        /// <summary>
        /// The default constructor.
        /// </summary>
        public LanguageSettings()
        {
        }
        
        /// <summary>
        /// A constructor for initialization with a <see cref="CultureInfo"/>.
        /// </summary>
        /// <param name="cultureInfo">The <see cref="CultureInfo"/> to initialize with.</param>
        public LanguageSettings(CultureInfo cultureInfo)
        {
            // Only the culture name is stored, so the instance is rebuilt from CultureInfoCode on
            // every read of the property.
            CultureInfo = cultureInfo;
        }

        /// <summary>
        /// Gets or sets the persisted culture info.
        /// </summary>
        /// <remarks>
        /// Corresponds to the <see cref="CultureInfo.Name" /> property.
        /// </remarks>
        public string CultureInfoCode { get; set; }

        /// <summary>
        /// Gets a <see cref="CultureInfo"/> that represents the culture
        /// installed on the current system.
        /// </summary>
        [XmlIgnore]
        public CultureInfo CultureInfo
        {
            get
            {
                CultureInfo cultureInfo = null;
                // A null or empty code yields null instead of the invariant culture.
                if (!string.IsNullOrEmpty(this.CultureInfoCode))
                {
                    try
                    {
                        // Any code that GetCultureInfo rejects is swallowed and read as null, so a
                        // persisted but invalid code acts as unset.
                        cultureInfo = CultureInfo.GetCultureInfo(this.CultureInfoCode);
                    }
                    catch
                    {
                        cultureInfo = null;
                    }
                }

                return cultureInfo;
            }

            set
            {
                // Assigning null clears the persisted code.
                this.CultureInfoCode = value?.Name;
            }
        }

        /// <inheritdoc />
        [XmlIgnore]
        public string SettingsTypeIdentifier => Name;

        /// <summary>
        /// A type identifier.
        /// </summary>
        public const string Name = "Language";
        
        /// <inheritdoc />
        public override string ToString()
        {
            return this.SettingsTypeIdentifier + " | " + this.CultureInfoCode;
        }

        #region Compare and Equals

        /// <summary>
        ///     Checks equality of this instance and the specified instance.
        /// </summary>
        /// <param name="other">The object this instance should be compared to.</param>
        /// <returns>True, if both objects are considered as equal, otherwise false.</returns>
        protected bool Equals(LanguageSettings other)
        {
            // Codes differing only in case, such as "de-DE" and "DE-de", count as equal;
            // GetHashCode uses the same comparer so hashing stays consistent.
            return string.Equals(this.CultureInfoCode, other.CultureInfoCode, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Exact type match, so a derived settings instance never equals a base one even with
            // the same code.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return this.Equals((LanguageSettings)obj);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // A null code hashes to 0, matching the null-to-null equality above.
            return this.CultureInfoCode == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(this.CultureInfoCode);
        }

        #endregion
    }
}
