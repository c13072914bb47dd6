/*
 * Numbers device adjustment parameters and operations as two long-based enums. ADJUSTMENT_PARAMS
 * splits its values into ranges by bit: measurement data from 1 << 25, device parameters from 1 <<
 * 25 | 1 << 24, technology at 1 << 26.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines
{
	[Serializable]
	public class AdjustmentDefines
	{
		public enum ADJUSTMENT_PARAMS : long
		{
			P2K_EO_ADJ_DATA_FIRST = 1 << 25,

			/// <summary>
			/// Shares 33554432 with P2K_EO_ADJ_DATA_FIRST, and the unassigned members after it
			/// count on from there: S1_MEASURE is 33554433 and S6_LIM_MAX is 33554450.
			/// </summary>
			P2K_EO_ADJ_MEASURE_DATA_FIRST = 1 << 25,


			P2K_EO_ADJ_S1_MEASURE,
			P2K_EO_ADJ_S1_LIM_MIN,
			P2K_EO_ADJ_S1_LIM_MAX,

			P2K_EO_ADJ_S2_MEASURE,
			P2K_EO_ADJ_S2_LIM_MIN,
			P2K_EO_ADJ_S2_LIM_MAX,

			P2K_EO_ADJ_S3_MEASURE,
			P2K_EO_ADJ_S3_LIM_MIN,
			P2K_EO_ADJ_S3_LIM_MAX,

			P2K_EO_ADJ_S4_MEASURE,
			P2K_EO_ADJ_S4_LIM_MIN,
			P2K_EO_ADJ_S4_LIM_MAX,

			P2K_EO_ADJ_S5_MEASURE,
			P2K_EO_ADJ_S5_LIM_MIN,
			P2K_EO_ADJ_S5_LIM_MAX,

			P2K_EO_ADJ_S6_MEASURE,
			P2K_EO_ADJ_S6_LIM_MIN,
			P2K_EO_ADJ_S6_LIM_MAX,

			/// <summary>
			/// 2^25 + 2^24 - 1 = 50331647, one below P2K_EO_ADJ_DEV_PARAMS_FIRST, so the
			/// measurement range ends exactly where the device range begins.
			/// </summary>
			P2K_EO_ADJ_MEASURE_DATA_LAST = P2K_EO_ADJ_DATA_FIRST + (1 << 24) - 1,


			P2K_EO_ADJ_DEV_PARAMS_FIRST = 1 << 25 | 1 << 24,

			P2K_EO_ADJ_TRANS_DX_OFFS,
			P2K_EO_ADJ_TRANS_DY_OFFS,
			P2K_EO_ADJ_TRANS_DALPHA_OFFS,
			P2K_EO_ADJ_CIRC_OFFS,
			P2K_EO_ADJ_A1_OFFS,
			P2K_EO_ADJ_A2_OFFS,
			P2K_EO_ADJ_TURNUNIT_OFFS,
			P2K_EO_ADJ_PAN_FP_ROI_OFFS,
			P2K_EO_ADJ_DIAPH_BX_OFFS,
			P2K_EO_ADJ_DIAPH_BY_OFFS,
			P2K_EO_ADJ_DIAPH_BWX_OFFS,
			P2K_EO_ADJ_DIAPH_BWY_OFFS,
			P2K_EO_ADJ_DIAPH_BFIL_OFFS,
			P2K_EO_ADJ_LX_OFFS,
			P2K_EO_ADJ_LY_OFFS,

			//output parameter, orientation of xray tube relative to ros, can be quantized:

			P2K_EO_ADJ_TRANS_DX_Q_OFFS,
			P2K_EO_ADJ_TRANS_DY_Q_OFFS,
			P2K_EO_ADJ_TRANS_DALPHA_Q_OFFS,

			/// <summary>
			/// This refers forward to P2K_EO_ADJ_TECHNOLOGY, which an enum allows, and it equals
			/// P2K_EO_ADJ_DATA_LAST at 67108863. For a value shared by several names, Enum.ToString
			/// may show any of them.
			/// </summary>
			P2K_EO_ADJ_DEV_PARAMS_LAST = P2K_EO_ADJ_TECHNOLOGY - 1,




			P2K_EO_ADJ_DATA_LAST = P2K_EO_ADJ_TECHNOLOGY - 1,

			P2K_EO_ADJ_TECHNOLOGY = 1 << 26,


			P2K_EO_ADJCALIB_INVALID = 0xFFFFFFFF
		};

		/// <summary>
		/// Members count up from 0, so ResetEOAdjustDataPan is 13 and None is 14. Inserting a
		/// member shifts every later value.
		/// </summary>
		public enum ADJUSTMENT_FUNCTION : long
		{
			//apply adjust parameter:
			GetEOAdjustData = 0,
			SetEOAdjustData,
			SaveEOAdjustData,
			CancelEOAdjustData,
			ResetEOAdjustData,  //< deprecated, use ResetEOAdjustDataXX instead!
			RestoreEOAdjustData,//< deprecated, use RestoreEOAdjustDataXX instead!

			[Obsolete]
			ResetEOAdjustDataPanDSC,
			[Obsolete]
			ResetEOAdjustDataPanFP,
			ResetEOAdjustDataCeph,
			ResetEOAdjustData3D,

			RestoreEOAdjustDataPan,
			RestoreEOAdjustDataCeph,
			RestoreEOAdjustData3D,

			ResetEOAdjustDataPan,

			None
		};
	}
}
