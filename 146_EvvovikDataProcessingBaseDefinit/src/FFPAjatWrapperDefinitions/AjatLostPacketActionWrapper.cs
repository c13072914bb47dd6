/*
 * ZERO and REPLICATE take 1 and 2, STOP takes 256; no member is 0.
 */
namespace Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions
{
    public enum AjatLostPacketActionWrapper : uint
    {
        AJAT_LPA_ZERO = 1u,
        AJAT_LPA_REPLICATE = 2u,
        AJAT_LPA_STOP = 256u,
        AJAT_LPA_DUMMY = 4294967295u,
    }
}
