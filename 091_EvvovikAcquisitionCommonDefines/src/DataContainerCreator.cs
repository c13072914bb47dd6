/*
 * Holds identifier strings for data container creators, each a GUID text wrapped in braces.
 * string.Format("{0}", s) returns s unchanged, so XG3D is
 * "{F1E0BA7A-2700-4087-AD4C-E9CF7C41D1C3}".
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public static class DataContainerCreator
    {
        public static readonly string XG3D = "{" + string.Format("{0}", "F1E0BA7A-2700-4087-AD4C-E9CF7C41D1C3") + "}";
        public static readonly string OPXG = "{" + string.Format("{0}", "D00A07DC-7AED-11D7-BB6F-00E0292C9AA8") + "}";
        public static readonly string GALILEOS = "{" + string.Format("{0}", "BBDACF49-3A13-4494-AB47-AC92A7C69E29") + "}";
        /// <summary>
        /// Lowercase as written, unlike most of the others, so an ordinal comparison with the
        /// uppercase form of the same GUID does not match.
        /// </summary>
        public static readonly string AXEOS = "{" + string.Format("{0}", "ccb0054f-a8d5-4251-a7ff-d6f961974a2d") + "}";
        public static readonly string OPS = "{" + string.Format("{0}", "E10553A8-54A0-429D-9A50-093364E1C35C") + "}";
        public static readonly string OPSL = "{" + string.Format("{0}", "b7b71f75-f771-4f72-8294-ec5f260abaec") + "}";
        public static readonly string AS_LEGACY = "{" + string.Format("{0}", "21AAAFBD-5B4A-4040-AA6A-376BF64F223B") + "}";
        public static readonly string OPE = "{" + string.Format("{0}", "90015230-73C9-41C8-86DD-EB5479FA4202") + "}";
    }
}
