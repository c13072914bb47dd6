namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// Protocol steps as RecordingBeginV2.Image.ProgramNr / PreselProgramNr carry them (program codes).
    /// </summary>
    public static class P2K_EO_PROTOCOLSTEP_NUMBER
    {
        public const P2K_EO_FCTID_TYPE P2K_EO_PS_G_XR__CERV = (P2K_EO_FCTID_TYPE)0x00001100;
        public const P2K_EO_FCTID_TYPE P2K_EO_PS_G_XR__LS = (P2K_EO_FCTID_TYPE)0x00001101;
        public const P2K_EO_FCTID_TYPE P2K_EO_PS_G_XR__LAT = (P2K_EO_FCTID_TYPE)0x00001102;
        public const P2K_EO_FCTID_TYPE P2K_EO_PS_R_XR__LAT = (P2K_EO_FCTID_TYPE)0x00001103;
        public const P2K_EO_FCTID_TYPE P2K_EO_PS_G_XR__LAT_SUPERLAT = (P2K_EO_FCTID_TYPE)0x00001104;
        public const P2K_EO_FCTID_TYPE P2K_EO_PS_G_XR__LAT_2_LAT_SUPERLAT = (P2K_EO_FCTID_TYPE)0x00001105;
    }

    /// <summary>
    /// Recording kinds of RecordingBeginV2.Image.RecordingKind, next to the P2K_EO_FCTID_RECORD_KIND codes.
    /// </summary>
    public static class P2K_EO_RECORDINGTYPE
    {
        public const P2K_EO_FCTID_TYPE P2K_EO_RECORDINGTYPE_GENERICFLUOROSCOPY_30HZ = (P2K_EO_FCTID_TYPE)0x0100023B;
    }

    /// <summary>
    /// Recording kinds of RecordingBeginV2.Image.RecordingKind that the calibration file sink tells apart.
    /// </summary>
    public static class P2kRecordingKind
    {
        public const P2K_EO_FCTID_TYPE Svd = (P2K_EO_FCTID_TYPE)0x0100023C;
    }
}
