/*
 * Turns a DeviceProgram into display text: a short label chosen by its Program value, or a group
 * name chosen by where that value falls in numeric ranges. Both methods are static and keep no
 * state, so they can be called in any order. The OP3D programs also look at the program's
 * OptionList to add a rotation-center suffix to the label.
 */
using System;
using Evvovik.Acquisition.Common.Defines;

namespace ProgramOptions
{
	public class ProgramLabels
	{
		/// <summary>
		/// Most programs map to a fixed label, and some map to an empty string, so callers cannot
		/// take an empty result to mean the program was unknown.
		/// </summary>
		public static string GetProgramDescription(DeviceProgram deviceProgram)
		{
                        // The null check runs first because every branch below reads
                        // deviceProgram.Program, and the OP3D branches also read its OptionList.
                        if (deviceProgram is null)
			{
                                throw new ArgumentNullException(nameof(deviceProgram));
			}
			string programNameBase;
			string dsc;
			switch (deviceProgram.Program)
			{
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_C1:
				return "C1";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_C2:
				return "C2";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_C3:
				return "C3";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_C3_30x23:
				return "C3 30x23cm";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_C4:
				return "C4";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_OP3D_5X5:
				programNameBase = "OP3D 5x5";
				dsc = programNameBase;
				// These checks are separate ifs, so when several rotation centers are listed, the
				// last match wins. For example, an OptionList holding both MOLAR_LEFT and
				// MOLAR_RIGHT gives "OP3D 5x5 MR".
				if (deviceProgram.OptionList.Contains(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_ROTCENTER_MOLAR_LEFT))
				{
					dsc = programNameBase + " ML";
				}
				if (deviceProgram.OptionList.Contains(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_ROTCENTER_PREMOLAR_LEFT))
				{
					dsc = programNameBase + " PL";
				}
				if (deviceProgram.OptionList.Contains(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_ROTCENTER_PREMOLAR_RIGHT))
				{
					dsc = programNameBase + " PR";
				}
				if (deviceProgram.OptionList.Contains(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_ROTCENTER_MOLAR_RIGHT))
				{
					dsc = programNameBase + " MR";
				}
				if (deviceProgram.OptionList.Contains(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_OP3D_RES_MODE_STD_LOW_DOSE))
				{
					dsc += "";
				}
				return dsc;
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_OP3D_8X8:
				programNameBase = "OP3D 8x8";
				dsc = programNameBase;
				// Unlike the 5x5 case, this is an else-if chain, so the first match wins. The same
				// two options, MOLAR_LEFT and MOLAR_RIGHT, give "OP3D 8x8 ML" here.
				if (deviceProgram.OptionList.Contains(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_ROTCENTER_MOLAR_LEFT))
				{
					dsc = programNameBase + " ML";
				}
				else if (deviceProgram.OptionList.Contains(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_ROTCENTER_PREMOLAR_LEFT))
				{
					dsc = programNameBase + " PL";
				}
				else if (deviceProgram.OptionList.Contains(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_ROTCENTER_PREMOLAR_RIGHT))
				{
					dsc = programNameBase + " PR";
				}
				else if (deviceProgram.OptionList.Contains(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_ROTCENTER_MOLAR_RIGHT))
				{
					dsc = programNameBase + " MR";
				}
				if (deviceProgram.OptionList.Contains(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_OP3D_RES_MODE_STD_LOW_DOSE))
				{
					dsc += "";
				}
				return dsc;
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_OP3D_11X10:
				programNameBase = "OP3D 11x10";
				dsc = programNameBase;
				if (deviceProgram.OptionList.Contains(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_ROTCENTER_MOLAR_LEFT))
				{
					dsc = programNameBase + " ML";
				}
				if (deviceProgram.OptionList.Contains(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_ROTCENTER_MOLAR_RIGHT))
				{
					dsc = programNameBase + " MR";
				}
				// Only left and right molar centers apply to 11x10. ROTCENTER_CENTER is checked
				// last and resets the label to the plain base name, so it overrides an earlier ML
				// or MR.
				if (deviceProgram.OptionList.Contains(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_ROTCENTER_CENTER))
				{
					dsc = programNameBase + "";
				}
				if (deviceProgram.OptionList.Contains(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_OP3D_RES_MODE_STD_LOW_DOSE))
				{
					dsc += "";
				}
				return dsc;
			// These program values, and the ones in the later group of cases that also return "",
			// give an empty label. They match the default result for values with no case.
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_OP3D_5X5_LD:
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_OP3D_8X8_LD:
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_OP3D_11X10_LD:
				return "";
			// The 17x13 program ignores any rotation-center options and always starts from the
			// fixed name.
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_OP3D_17X13:
				dsc = "OP3D 17x13";
				if (deviceProgram.OptionList.Contains(P2K_EO_FCTID_TYPE.P2K_EO_FCTID_OP3D_RES_MODE_STD_LOW_DOSE))
				{
					dsc += "";
				}
				return dsc;
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_P1:
				return "P1";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_P1A:
				return "P1A";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_P1C:
				return "P1C";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_P2:
				return "P2";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_P2A:
				return "P2A";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_P2C:
				return "P2C";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_P10:
				return "P10";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_P10A:
				return "P10A";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_P10C:
				return "P10C";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_P12:
				return "P12";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_TMJ11:
				return "TMJ11";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_TMJ12:
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_TMJ1A2:
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_TMJ22:
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_TMJ2A2:
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_BW1P:
				return "";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_TMJ1A1:
				return "TMJ1A1";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_TMJ21:
				return "TMJ21";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_TMJ2A1:
				return "TMJ2A1";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_TMJ3:
				return "TMJ3";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_TMJ4:
				return "TMJ4";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_TMJ5:
				return "TMJ5";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_TMJ6:
				return "TMJ6";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_BW1:
				return "BW1";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_BW2:
				return "BW2";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_S1:
				return "S1";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_S2:
				return "S2";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_S3:
				return "S3";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_S4:
				return "S4";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_MS1:
				return "MS1";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_P20:
				return "P20";
			case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_BW10:
				return "BW10";
			default:
				return "";
			}
		}

		public static string GetProgramGroup(DeviceProgram deviceProgram)
		{
                        if (deviceProgram is null)
			{
                                throw new ArgumentNullException(nameof(deviceProgram));
			}
			// The value is grouped by the enum's numeric value, seen as unsigned. Each group
			// covers a block of 256 values: 0 to 255, 256 to 511, and 512 to 767.
			uint program = (uint)deviceProgram.Program;
			if (program <= 255u)
			{
				return "Group 1";
			}
			// The checks run in ascending order, so each one only needs an upper bound. For
			// example, 300 fails the first check and passes this one, giving "Group 2".
			if (program <= 511u)
			{
				return "Group 2";
			}
			if (program <= 767u)
			{
				return "Group 3";
			}
			// Any value above 767, for example 800, falls back to "Group 1" rather than getting a
			// fourth group.
			return "Group 1";
		}
	}
}
