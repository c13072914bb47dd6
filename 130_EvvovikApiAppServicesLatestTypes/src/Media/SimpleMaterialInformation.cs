/*
 * Carries one integer StructureOffset, which is 0 when unset.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class SimpleMaterialInformation
    {
        public int StructureOffset { get; set; }
    }
}
