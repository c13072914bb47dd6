namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// Recording kinds of a calibration as RecordingBeginV2.Image.RecordingKind carries them, next to
    /// the P2K_EO_FCTID_RECORD_KIND codes (0x01000230 to 0x01000233).
    /// </summary>
    public static class CALIB_RECORDING_TYPE
    {
        public const P2K_EO_FCTID_TYPE CONTINUOUS = (P2K_EO_FCTID_TYPE)0x01000238;
        public const P2K_EO_FCTID_TYPE PULSED = (P2K_EO_FCTID_TYPE)0x01000239;
    }

    /// <summary>
    /// Recording kinds of RecordingBeginV2.Image.RecordingKind that only the data processing names.
    /// </summary>
    public static class RecordingKindV2
    {
        public const P2K_EO_FCTID_TYPE FREERUN_XPERT = (P2K_EO_FCTID_TYPE)0x0100023A;
    }
}
