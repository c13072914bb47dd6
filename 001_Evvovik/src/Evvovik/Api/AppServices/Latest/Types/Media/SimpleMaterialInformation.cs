/*
 * Holds one integer, the structure offset, for simple material information.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class SimpleMaterialInformation
    {
        public int StructureOffset { get; set; }
    }
}
