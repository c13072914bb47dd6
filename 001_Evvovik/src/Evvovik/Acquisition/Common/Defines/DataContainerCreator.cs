/*
 * Holds one braced GUID string per data container creator, each built once at type initialization
 * by wrapping the GUID text in curly braces, so text "X" becomes "{X}".
 */
namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// The values are typed as object, so == against a string compares references, not text, and
    /// fails for these freshly formatted strings. The GUIDs mix upper and lower case, so an ordinal
    /// text comparison is also case-sensitive.
    /// </summary>
    public static class DataContainerCreator
    {
        /// <summary>
        /// XG3D
        /// </summary>
        public static readonly object XG3D = string.Format("{0}{1}{2}", "{", "F1E0BA7A-2700-4087-AD4C-E9CF7C41D1C3", "}");

        /// <summary>
        /// OPXG
        /// </summary>
        public static readonly object OPXG = string.Format("{0}{1}{2}", "{", "D00A07DC-7AED-11D7-BB6F-00E0292C9AA8", "}");

        /// <summary>
        /// Galileos
        /// </summary>
        public static readonly object GALILEOS = string.Format("{0}{1}{2}", "{", "BBDACF49-3A13-4494-AB47-AC92A7C69E29", "}");

        /// <summary>
        /// AXEOS
        /// </summary>
        public static readonly object AXEOS = string.Format("{0}{1}{2}", "{", "ccb0054f-a8d5-4251-a7ff-d6f961974a2d", "}");

        /// <summary>
        /// OPS
        /// </summary>
        public static readonly object OPS = string.Format("{0}{1}{2}", "{", "E10553A8-54A0-429D-9A50-093364E1C35C", "}");

        /// <summary>
        /// OPSL
        /// </summary>
        public static readonly object OPSL = string.Format("{0}{1}{2}", "{", "b7b71f75-f771-4f72-8294-ec5f260abaec", "}");

        /// <summary>
        /// AS_LEGACY
        /// </summary>
        public static readonly object AS_LEGACY = string.Format("{0}{1}{2}", "{", "21AAAFBD-5B4A-4040-AA6A-376BF64F223B", "}");

        /// <summary>
        /// OPE
        /// </summary>
        public static readonly object OPE = string.Format("{0}{1}{2}", "{", "90015230-73C9-41C8-86DD-EB5479FA4202", "}");

    }
}
