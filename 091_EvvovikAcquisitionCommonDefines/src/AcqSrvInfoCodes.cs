/*
 * Integer info codes for the acquisition server: one general code plus six consecutive codes,
 * 5506050 to 5506055, for break and image events.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public static class AcqSrvInfoCodes
    {
        public const int IC_GENERAL_INFO = 0x0FFFFFF;

        public const int IC_USER_BREAK = 5506050;
        public const int IC_DEVICE_BREAK = 5506051;
        public const int IC_CEPH_IMAGE_RECEIVED = 5506052;
        public const int IC_DEVICE_BREAK_RENEW = 5506053;
        public const int IC_DEVICE_HOSTBREAK_ACCEPTED = 5506054;
        public const int IC_DEVICE_HOSTBREAK_DENIED = 5506055;
        
    }
}
