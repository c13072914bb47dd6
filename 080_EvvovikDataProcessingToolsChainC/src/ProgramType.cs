namespace Evvovik.DataProcessing.Tools.ChainConfig
{
    /// <summary>
    /// Kind of recording program that steers the choice of chain blocks. ConfigCreatorCommon.IdentifyProgram
    /// maps a recording's program number to it.
    /// </summary>
    public enum ProgramType
    {
        UNDEFINED,
        Unknown,
        DC,
        SK,
        GC,
        FOV,
        IMPLANT,
        ORTHO,
        Ortho,
        PA,
        OP,
        ZOOM,
        NNO,
        QuickDGA,
        Ceph,
        Pano,
        Panoramic,
        BiteWing,
        Bisection,
        Intraoral,
        Sided,
        IAC,
        Apkp,
        APKP,
        Program,
        Service,
        Test,
        Calibration,
        Diagnostic,
        Treatment,
        Adjust,
        AdjustPan,
        AdjustCeph,
        AdjustSingleShot,
        AdjustmentXray,
        Blemish,
        BlemishCalibration,
        DarkCalibration,
        Geometry,
        FServicePC,
        CTDataAcq,
        ConeBeamLowDose,
        ConeBeamHighQuality,
        MotorCorrectionFilm
    }
}
