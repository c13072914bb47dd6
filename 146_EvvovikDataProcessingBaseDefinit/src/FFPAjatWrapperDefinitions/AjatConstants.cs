/*
 * Groups uint constants for the Ajat wrapper: size limits, invalid-margin widths, a default
 * saturation level, and reason bits named AJAT_PMR_. Most AJAT_PMR_ values are single bits, so
 * they combine with bitwise OR and are tested with AND, and several constants are unions of
 * others. DummyEnumVal equals uint.MaxValue, the DUMMY value of the wrapper enums.
 */
namespace Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions
{
    public class AjatConstants
    {
        /// <summary>
        /// The CD1 and CX values take bits 9 to 12, 512 through 4096, which no AJAT_PMR_ constant
        /// uses.
        /// </summary>
        public const uint AJAT_CD1_DARK_VARIATION_HF = 512u;
        public const uint AJAT_CD1_DARK_VARIATION_LF = 1024u;
        public const uint AJAT_CX2_TEMPORAL_STD = 2048u;
        public const uint AJAT_CX3_SPATIAL_STD = 4096u;
        public const uint AJAT_DEFAULT_SATURATION_LEVEL = 3300u;
        public const uint Ajat_Max_Camera_Serial = 32u;
        public const uint Ajat_Max_Coeff_Count = 10u;
        public const uint Ajat_Max_Exposures = 50u;
        public const uint AJAT_Max_Subexposures = 24u;
        /// <summary>
        /// Bits 0 to 25, 0x3FFFFFF; the INV value is its complement 0xFC000000, which covers
        /// exactly the OUTSIDE and MRG bits.
        /// </summary>
        public const uint AJAT_PMR_ALL_REAL_MASKED = 67108863u;
        public const uint AJAT_PMR_ALL_REAL_MASKED_INV = 4227858432u;
        /// <summary>
        /// Sum of CUSTOMER_1 to CUSTOMER_4: 4194304 + 8388608 + 16777216 + 33554432, bits 22 to 25.
        /// </summary>
        public const uint AJAT_PMR_CUSTOMER = 62914560u;
        public const uint AJAT_PMR_CUSTOMER_1 = 4194304u;
        public const uint AJAT_PMR_CUSTOMER_2 = 8388608u;
        public const uint AJAT_PMR_CUSTOMER_3 = 16777216u;
        public const uint AJAT_PMR_CUSTOMER_4 = 33554432u;
        public const uint AJAT_PMR_EXPOSURE_ERROR = 8192u;
        public const uint AJAT_PMR_EXPOSURE_LERROR = 16384u;
        public const uint AJAT_PMR_FUTURE_REASON_G = 32768u;
        public const uint AJAT_PMR_FUTURE_REASON_H = 65536u;
        public const uint AJAT_PMR_FUTURE_REASON_I = 131072u;
        public const uint AJAT_PMR_FUTURE_REASON_J = 262144u;
        public const uint AJAT_PMR_FUTURE_REASON_K = 524288u;
        public const uint AJAT_PMR_FUTURE_REASON_L = 1048576u;
        public const uint AJAT_PMR_FUTURE_REASON_M = 2097152u;
        public const uint AJAT_PMR_MATH_ERROR = 4u;
        public const uint AJAT_PMR_MAX_GAIN_OUT_OF_RANGE = 16u;
        public const uint AJAT_PMR_MAX_LGAIN_OUT_OF_RANGE = 128u;
        public const uint AJAT_PMR_MED_GAIN_OUT_OF_RANGE = 8u;
        public const uint AJAT_PMR_MED_LGAIN_OUT_OF_RANGE = 64u;
        public const uint AJAT_PMR_MIN_GAIN_OUT_OF_RANGE = 32u;
        public const uint AJAT_PMR_MIN_LGAIN_OUT_OF_RANGE = 256u;
        /// <summary>
        /// Sum of MRG_DARK, MRG_B, MRG_C and MRG_D, the top four bits 28 to 31.
        /// </summary>
        public const uint AJAT_PMR_MRG_ALL = 4026531840u;
        public const uint AJAT_PMR_MRG_B = 536870912u;
        public const uint AJAT_PMR_MRG_C = 1073741824u;
        public const uint AJAT_PMR_MRG_D = 2147483648u;
        public const uint AJAT_PMR_MRG_DARK = 268435456u;
        public const uint AJAT_PMR_NO_SIGNAL = 1u;
        /// <summary>
        /// OUTSIDE_ACTIVE_AREA plus OUTSIDE_HYBRIDS, bits 26 and 27.
        /// </summary>
        public const uint AJAT_PMR_OUTSIDE = 201326592u;
        public const uint AJAT_PMR_OUTSIDE_ACTIVE_AREA = 67108864u;
        public const uint AJAT_PMR_OUTSIDE_HYBRIDS = 134217728u;
        public const uint AJAT_PMR_TOO_WEAK_SIGNAL = 2u;
        public const uint DummyEnumVal = 4294967295u;
        public const uint MarginsInvalidColumnsBottom = 2u;
        public const uint MarginsInvalidColumnsTop = 50u;
        public const uint MarginsInvalidRowsLeft = 2u;
        public const uint MarginsInvalidRowsRight = 2u;
        public const uint Max_Date_Len = 20u;
        public const uint Max_Num_Calib_Exposures = 50u;
        /// <summary>
        /// Declared int, unlike the other constants, so it needs no cast where an int is expected.
        /// </summary>
        public const int Max_Num_Hybrids = 9;
        public AjatConstants()
        {
        }
    }
}
