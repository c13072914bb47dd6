/*
 * Protocol identifiers 1 to 6, read from byte 2 by PKGHeader.ProtocolID.
 */
namespace Evvovik.DataProcessing.Base.Definitions
{
    public enum DevicePKGProtocol
    {
        IMAGE_FILE_2D = 1,

        IMAGE_FILE_3D_SD = 2,

        IMAGE_FILE_3D_HD = 3,

        SPCS = 4,

        PAN_480_240 = 5,

        PanIAS = 6
    }
}
