/*
 * GUID strings held in const fields. OPSL and AXEOS are lowercase, the rest uppercase, so an
 * ordinal comparison against another spelling of the same GUID fails.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    ///     Definition of the devices plugin types.
    /// </summary>
    public static class PluginGuids
    {
        public const string XG3D = "F1E0BA7A-2700-4087-AD4C-E9CF7C41D1C3";
        public const string OPXG = "D00A07DC-7AED-11D7-BB6F-00E0292C9AA8";
        
        public const string GALILEOS = "BBDACF49-3A13-4494-AB47-AC92A7C69E29";

        /// <summary>
        /// ObsoleteAttribute makes every reference to ACQUISITION_SERVER raise a build warning.
        /// </summary>
        [System.Obsolete]
        public const string ACQUISITION_SERVER = "21AAAFBD-5B4A-4040-AA6A-376BF64F223B";

        public const string OPSL = "b7b71f75-f771-4f72-8294-ec5f260abaec";
        public const string OPS = "E10553A8-54A0-429D-9A50-093364E1C35C";
        public const string AXEOS = "ccb0054f-a8d5-4251-a7ff-d6f961974a2d";
        public const string OPE = "90015230-73C9-41C8-86DD-EB5479FA4202";
        
    }
}
