using System.Runtime.Serialization;

namespace Evvovik.Api.AppServices.V4.Types.Device
{
    /// <summary>
    /// Defines a key-value relation that can be set by the customer system via Acquisition Devicem, Acquisiton User Preferences or StudyInformationApi
    /// This instance will be associated with either an AcquisitionDevice, AcquisitionUserPreferences or a Study.
    /// Where the UserDefinedInformation instance is associated with depends on the setting where it is used and not on an explicit setting within the class it self (There is no setting for that!)
    /// </summary>
    public class UserDefinedInformation
    {
        /// <summary>
        /// The class has no DataContract attribute, so the data contract serializer ignores these
        /// DataMember marks and serializes every public read-write property by default.
        /// </summary>
        [DataMember]
        public string Key { get; set; }
        [DataMember]
        public string Value { get; set; }
    }
}
