/*
 * FAILED is 0, so an unset status reads as failed.
 */
namespace Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions
{
    public enum AjatHybridStatusWrapper : uint
    {
        AJAT_HS_FAILED = 0u,
        AJAT_HS_OK = 1u,
        AJAT_HS_DUMMY = 4294967295u,
    }
}
