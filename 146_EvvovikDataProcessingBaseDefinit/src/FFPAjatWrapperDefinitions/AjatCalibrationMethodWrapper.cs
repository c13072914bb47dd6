namespace Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions
{
    /// <summary>
    /// Values above 255 sit in the second byte: 257 is 0x101, and 513 and 514 are 0x201 and 0x202.
    /// DUMMY is uint.MaxValue. POINT, IMAGE and TEMPERATURE are flags in the third byte, to be combined.
    /// </summary>
    [System.Flags]
    public enum AjatCalibrationMethodWrapper : uint
    {
        AJAT_CALIBRATION_METHOD_KVMA = 0u,
        AJAT_CALIBRATION_METHOD_KVMA_TEMP = 1u,
        AJAT_CALIBRATION_METHOD_KVMA_PRECALC_TEMP = 2u,
        AJAT_CALIBRATION_METHOD_KVMA_TEMP2 = 3u,
        AJAT_CALIBRATION_METHOD_KVMA_PRECALC_TEMP2 = 4u,
        AJAT_CALIBRATION_METHOD_KVMA_NO_MANORM = 257u,
        AJAT_CALIBRATION_METHOD_DUMMY = 4294967295u,
        AJAT_CALIBRATION_METHOD_KV_TEMP_PLUS = 513u,
        AJAT_CALIBRATION_METHOD_KV_PRECALC_TEMP_PLUS = 514u,
        POINT = 0x10000u,
        IMAGE = 0x20000u,
        TEMPERATURE = 0x40000u,
    }
}
