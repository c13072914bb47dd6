/*
 * Device technology codes stored as long and laid out in blocks of 0x100 per family: pan from
 * 0x00, 3D from 0x100, ceph from 0x200 and face scan from 0x300, with other technologies from
 * 0x400. Entries are written as offsets from their block's FIRST member, so FIRST and the block's
 * first technology share a value.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public enum DEVICE_TECHNOLOGY_DESCRIPTION : long
    {   
        /// <summary>
        /// The start and end markers, 0x10000000 and 0x20000000, lie far above every family block.
        /// </summary>
        P2K_DEVICE_TECHNOLOGY_START_MARKER   = 0x010000000,
        P2K_DEVICE_TECHNOLOGY_END_MARKER     = 0x020000000,

        /* pan technology */
        P2K_PAN_TECHNOLOGY_FIRST            = 0x00,                                                 
        P2K_PAN_TECHNOLOGY_AJAT_TYPE1       = P2K_PAN_TECHNOLOGY_FIRST,                             
        P2K_PAN_TECHNOLOGY_FP_HAMAMATSU_TYPE1 = P2K_PAN_TECHNOLOGY_FIRST +1,
        P2K_PAN_TECHNOLOGY_SPCS_TYPE1       = P2K_PAN_TECHNOLOGY_FIRST +2,
        P2K_PAN_TECHNOLOGY_FP_HAMAMATSU_TYPE2 = P2K_PAN_TECHNOLOGY_FIRST +3,
        P2K_PAN_TECHNOLOGY_TDI_TYPE1        = P2K_PAN_TECHNOLOGY_FIRST +4,
        P2K_PAN_TECHNOLOGY_TDI_TYPE2        = P2K_PAN_TECHNOLOGY_FIRST +5,
        P2K_PAN_TECHNOLOGY_FP_HAMAMATSU_TYPE3 = P2K_PAN_TECHNOLOGY_FIRST + 6,
        /// <summary>
        /// Dual pan starts at 0x80, inside the pan block, so a test between PAN_FIRST and PAN_LAST
        /// also accepts 0x80 to 0x82.
        /// </summary>
        P2K_DUAL_PAN_TECHNOLOGY_FIRST       = 0x80,
        P2K_DUAL_PAN_TECHNOLOGY_FP_HAMAMATSU_TYPE1 = P2K_DUAL_PAN_TECHNOLOGY_FIRST,
        P2K_DUAL_PAN_TECHNOLOGY_FP_HAMAMATSU_TYPE2 = P2K_DUAL_PAN_TECHNOLOGY_FIRST+1,
        P2K_DUAL_PAN_TECHNOLOGY_FP_HAMAMATSU_TYPE3 = P2K_DUAL_PAN_TECHNOLOGY_FIRST+2,

        /// <summary>
        /// HPCS sits at 0xFE, one below the block's LAST; the ceph block uses the same slot at
        /// 0x2FE.
        /// </summary>
        P2K_PAN_TECHNOLOGY_HPCS             = 0x0FE,  
        P2K_PAN_TECHNOLOGY_LAST             = 0x0FF,  

        /* 3d technology */
        P2K_VOL3D_TECHNOLOGY_FIRST          = 0x100,
        P2K_VOL3D_TECHNOLOGY_FP_HAMAMATSU_TYPE1 = P2K_VOL3D_TECHNOLOGY_FIRST,
        P2K_VOL3D_TECHNOLOGY_FP_HAMAMATSU_TYPE2 = P2K_VOL3D_TECHNOLOGY_FIRST+1,
        P2K_VOL3D_TECHNOLOGY_FP_HAMAMATSU_TYPE3 = P2K_VOL3D_TECHNOLOGY_FIRST+2,
        P2K_VOL3D_TECHNOLOGY_GENERIC        = 0x1FE,
        P2K_VOL3D_TECHNOLOGY_LAST           = 0x1FF,

        /* ceph technology */
        P2K_CEPH_TECHNOLOGY_FIRST           = 0x200,
        /// <summary>
        /// Ceph entries run 0x200 to 0x203, giving left and right sensors with and without CTS.
        /// </summary>
        P2K_CEPH_LEFT_FROM_TDI_SHIFT_SENSOR     = P2K_CEPH_TECHNOLOGY_FIRST, 
        P2K_CEPH_RIGHT_FROM_TDI_SHIFT_SENSOR    = P2K_CEPH_TECHNOLOGY_FIRST+1,

        P2K_CEPH_LEFT_FROM_TDI_SHIFT_SENSOR_CTS = P2K_CEPH_TECHNOLOGY_FIRST+2, 
        P2K_CEPH_RIGHT_FROM_TDI_SHIFT_SENSOR_CTS = P2K_CEPH_TECHNOLOGY_FIRST+3,

        P2K_CEPH_TECHNOLOGY_HPCS                = 0x2FE,
  		P2K_CEPH_TECHNOLOGY_LAST            = 0x2FF,

        /* face scan technology */
        P2K_FACE_SCAN_TECHNOLOGY_FIRST      = 0x300,
        P2K_FACE_SCAN_TECHNOLOGY_TYPE1      = P2K_FACE_SCAN_TECHNOLOGY_FIRST,  
        P2K_FACE_SCAN_TECHNOLOGY_LAST       = 0x3FF,
        /* other technologies */
        APHELIOS                            = 0x400,
        APHELIOS_EDENTEC                    = 0x401,
        EXTERNAL_EDENTEC                    = 0x402,
        APHELIOS_HPT                        = 0x403,
        FAKE                                = 0x404,
        TECH_50MM_AJAT                      = 0x405,
        TECH_50MM_HAMAMATSU                 = 0x406,
        TECH_50MM_SPSC                      = 0x407,

        P2K_DEVICE_TECHNOLOGY_NONE          = 0x0FFFFFE,
        /// <summary>
        /// 0xFFFFFFFF is 4294967295, which is above int.MaxValue and is allowed by the long base
        /// type.
        /// </summary>
        P2K_DEVICE_TECHNOLOGY_INVALID       = 0x0FFFFFFFF   
    }
}
