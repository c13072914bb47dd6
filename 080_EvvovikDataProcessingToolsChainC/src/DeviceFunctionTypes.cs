using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.DataProcessing.Tools.ChainConfigCreator
{
    /// <summary>
    /// Device functions compared with RecordingBeginV2.Image.ProgramNr. The codes lie in unused places of the
    /// P2K_EO_FCTID_TYPE program and service groups.
    /// </summary>
    public enum EO_FCTID_TYPE : uint
    {
        MAG_ARTIFACT_PAN = 0x00003000,
        AEC_MEASUREMENT = 0x03002000
    }

    /// <summary>
    /// Recording kinds compared with RecordingBeginV2.Image.RecordingKind; a continuous recording adds its
    /// EApplicationMode to CONTINUOUS. The codes lie in an unused place of the P2K_EO_FCTID_TYPE attribute group.
    /// </summary>
    public enum RECORDING_KIND_TYPE : uint
    {
        DARK = 0x01002000,
        CONTINUOUS = 0x01002010
    }

    public enum EApplicationMode
    {
        eContinuousPRM = 1
    }

    public static class ProgramList
    {
        /// <summary>
        /// Calibration program of the DCS sensor (an unused code of the P2K_EO_FCTID_TYPE service group).
        /// </summary>
        public const P2K_EO_FCTID_TYPE DEH_CALIBRATION_AquilRSMAIN = (P2K_EO_FCTID_TYPE)0x03002001;
    }
}
