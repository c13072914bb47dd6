/*
 * Scan speed numbering starts at 1, so zero matches no member.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public enum P2K_SCAN_SPEED {
	P2K_SCAN_SPEED_NORMAL = 1,
	P2K_SCAN_SPEED_FAST,
	P2K_SCAN_SPEED_NO_PRESEL,
	P2K_SCAN_SPEED_LAST
}
}
