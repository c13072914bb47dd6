namespace Evvovik.Acquisition.Common.Defines
{
/// <summary>
/// Each device part owns a block of 0x100: pan 0x00 to 0xFF, ceph 0x100 to 0x1FF and 3D 0x200 to
/// 0x2FF. The FIRST and LAST members mark block edges. The long base type is needed for INVALID.
/// </summary>
public enum DEVICE_ADJUSTMENT : long
    {
        P2K_EO_ADJ_ID_FIRST                 = 0,

        P2K_EO_ADJ_ID_PAN_FIRST             = 0x00,
        /// <summary>
        /// Obsolete ids keep their values so that step counts looked up by id still line up. Using
        /// them raises compiler warnings.
        /// </summary>
        [System.Obsolete]
        P2K_EO_ADJ_ID_PAN_DSC_SENSOR_COARSE = 0x01,/* pan dirty sensor coarse adjustment -> does no longer exist: use only for getting # of steps! */
        [System.Obsolete]
        P2K_EO_ADJ_ID_PAN_DSC_SENSOR_FINE   = 0x02,/* pan dirty sensor fine adjustment -> does no longer exist: use only for getting # of steps! */
        [System.Obsolete]
        P2K_EO_ADJ_ID_PAN_DSC_SYMMETRY      = 0x03,/* pan dirty symmetry adjustment -> does no longer exist: use only for getting # of steps! */
        [System.Obsolete]
        P2K_EO_ADJ_ID_PAN_DSC_DIAPH_COARSE  = 0x04,/* pan dirty diaphragm coarse adjustment -> does no longer exist: use only for getting # of steps! */
        [System.Obsolete]
        P2K_EO_ADJ_ID_PAN_DSC_DIAPH_FINE    = 0x05,/* pan dirty diaphragm fine adjustment -> does no longer exist: use only for getting # of steps! */
        [System.Obsolete]
        P2K_EO_ADJ_ID_PAN_FP_SENSOR_COARSE  = 0x06,/* pan FP sensor coarse adjustment -> does no longer exist: use only for getting # of steps! */
        [System.Obsolete]
        P2K_EO_ADJ_ID_PAN_FP_SENSOR_FINE    = 0x07,/* pan FP sensor fine adjustment -> does no longer exist: use only for getting # of steps! */
        [System.Obsolete]
        P2K_EO_ADJ_ID_PAN_FP_SYMMETRY       = 0x08,/* pan FP symmetry adjustment -> does no longer exist: use only for getting # of steps! */
        [System.Obsolete]
        P2K_EO_ADJ_ID_PAN_FP_DIAPH_COARSE   = 0x09,/* pan FP diaphragm coarse adjustment -> does no longer exist: use only for getting # of steps! */
        [System.Obsolete]
        P2K_EO_ADJ_ID_PAN_FP_DIAPH_FINE     = 0x0A,/* pan FP diaphragm fine adjustment */

        /* still use those */
        P2K_EO_ADJ_ID_PAN_DIAPH_FILTER      = 0x0B,/* pan slit filter focus adjustment*/
        P2K_EO_ADJ_ID_PAN_SENSOR_COARSE     = 0x0C,/* pan sensor coarse adjustment*/
        P2K_EO_ADJ_ID_PAN_SENSOR_FINE       = 0x0D,/* pan sensor fine adjustment*/
        P2K_EO_ADJ_ID_PAN_SYMMETRY          = 0x0E,/* pan diaphragm symmetry adjustment*/
        P2K_EO_ADJ_ID_PAN_DIAPH_COARSE      = 0x0F,/* pan diaphragm coarse adjustment*/
        P2K_EO_ADJ_ID_PAN_DIAPH_FINE        = 0x10,/* pan diaphragm fine adjustment*/
        P2K_EO_ADJ_ID_PAN_DIAPH_FIXWIDTH    = 0x11,/* just for getting number of steps*/

        P2K_EO_ADJ_ID_PAN_LAST              = 0x0FF,

        P2K_EO_ADJ_ID_CEPH_FIRST            = 0x100,
        P2K_EO_ADJ_ID_CEPH_PRIMARY_DIAPHRAGM= 0x101,
        P2K_EO_ADJ_ID_CEPH_ROTARY_FIX_POINT_COARSE= 0x102,
        P2K_EO_ADJ_ID_CEPH_ROTARY_FIX_POINT_FINE= 0x103,
        P2K_EO_ADJ_ID_CEPH_MAIN_BEAM        = 0x104,
        P2K_EO_ADJ_ID_CEPH_QUICK_SHOT       = 0x105,
        P2K_EO_ADJ_ID_CEPH_EAR_PLUG         = 0x106,
        P2K_EO_ADJ_ID_CEPH_LAST             = 0x1FF,

        P2K_EO_ADJ_ID_3D_FIRST              = 0x200,
        P2K_EO_ADJ_ID_3D_SENSOR             = 0x201,
        P2K_EO_ADJ_ID_3D_DIAPHRAGM          = 0x202,
        P2K_EO_ADJ_ID_3D_LAST               = 0x2FF,

        P2K_EO_ADJ_ID_LAST                  = 0x0FFFFFF,

        /// <summary>
        /// 0xFFFFFFFF is 4294967295 and does not fit in int, so the enum base type must stay long.
        /// </summary>
        P2K_EO_ADJCALIB_INVALID             = 0x0FFFFFFFF
    }
}
