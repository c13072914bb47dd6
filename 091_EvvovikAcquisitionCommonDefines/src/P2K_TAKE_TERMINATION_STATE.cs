/*
 * Take termination result backed by long; OK is zero, LAST is three.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public enum P2K_TAKE_TERMINATION_STATE : long {
	P2K_TERMINATION_OK,
	P2K_TERMINATION_USER_BREAK,
	P2K_TERMINATION_ERROR,
	P2K_TERMINATION_STATE_LAST
}
}
