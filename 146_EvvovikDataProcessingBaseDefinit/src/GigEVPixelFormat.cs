/*
 * Maps pixel format names to their 32-bit GigE Vision format code values.
 */
namespace Evvovik.DataProcessing.Base.Definitions
{
    public enum GigEVPixelFormat
    {
        MONO12 = 0x01100005,
        MONO12_PACKED = 0x010C0006,
        MONO14 = 0x01100025,
        MONO16 = 0x01100007,
        Mono16Box = 0x01100100,
        Mono16Bridge = 0x01100101
    }
}
