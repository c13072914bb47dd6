namespace Evvovik.DeviceManager.API.V1.Xray.Types.Patient
{
        /// <summary>
        /// Enumeration of possible values for the gender.
        /// </summary>
        public enum Sex
        {
            /// <summary>
            /// Unknown gender.
            /// </summary>
            Unknown = 0,

            /// <summary>
            /// The patient is male.
            /// </summary>
            Male = 1,

            /// <summary>
            /// The patient is female.
            /// </summary>
            Female = 2
        }
}
