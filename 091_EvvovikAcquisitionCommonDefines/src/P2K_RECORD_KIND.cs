/*
 * Record kind with implicit values from NONE at 0; LAST, at 10, follows every real kind.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public enum P2K_RECORD_KIND {
	P2K_RECORD_KIND_NONE,
	P2K_RECORD_KIND_PAN,
	P2K_RECORD_KIND_CEPH,
	P2K_RECORD_KIND_TSA,
	P2K_RECORD_KIND_LS,
	P2K_RECORD_KIND_VIDEO,
	P2K_RECORD_KIND_CB_VOLUME,
	P2K_RECORD_KIND_CB_HAND,
	P2K_RECORD_KIND_NO_PRESEL,
	P2K_RECORD_KIND_OP_VOLUME,
	P2K_RECORD_KIND_LAST
}
}
