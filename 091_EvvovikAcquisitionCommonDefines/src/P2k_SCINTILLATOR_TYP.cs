/*
 * Long-backed scintillator type; PC_6 to PC_10 sit after the TSA block, at 11 to 15.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public enum P2K_SCINTILLATOR_TYP : long {
	SCI_NO_ENTRY,
	SCI_PC_1,
	SCI_PC_2,
	SCI_PC_3,
	SCI_PC_4,
	SCI_PC_5,
	SCI_TSA_1,
	SCI_TSA_2,
	SCI_TSA_3,
	SCI_TSA_4,
	SCI_TSA_5,
	SCI_PC_6,
	SCI_PC_7,
	SCI_PC_8,
	SCI_PC_9,
	SCI_PC_10,
	SCI_LAST
}
}
