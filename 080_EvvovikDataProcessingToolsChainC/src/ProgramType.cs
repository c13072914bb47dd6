namespace Evvovik.DataProcessing.Tools.ChainConfig
{
    /// <summary>
    /// Kind of recording program that steers the choice of chain blocks. ConfigCreatorCommon.IdentifyProgram and
    /// the same function in AjatFrameCorrectorParameter map a recording's program number to one of the first seven
    /// members; Unknown is the type of every program they do not list, the patient programs among them. The members
    /// after them are named only by chain-creator branches; IdentifyProgram never returns them.
    /// </summary>
    public enum ProgramType
    {
        Unknown,
        Intraoral,
        Sided,
        Apkp,
        IAC,
        Ceph,
        Ortho,

        Diagnostic,
        Bisection,
        BiteWing,
        Program,
        Service,
        Test,
        ZOOM,
        NNO,
        QuickDGA,
        PA,
        AdjustPan,
        AdjustCeph,
        AdjustSingleShot,
        FServicePC,
        Blemish,
        Adjust,
        Geometry,
        CTDataAcq,
        ConeBeamLowDose,
        AdjustmentXray,
        MotorCorrectionFilm
    }
}
