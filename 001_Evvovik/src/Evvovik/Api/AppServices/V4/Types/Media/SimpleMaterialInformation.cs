/*
 * Wraps one settable integer, StructureOffset, which defaults to zero.
 */
namespace Evvovik.Api.AppServices.V4.Types.Media
{
    public class SimpleMaterialInformation
    {
        private int fhv;

        public int StructureOffset
        {
            get { return fhv; }
            set { fhv = value; }
        }
    }
}
