/*
 * Carries one integer StructureOffset, stored unchecked; it reads zero until set and accepts
 * negative values as given.
 */
namespace Evvovik.Api.AppServices.V5.Types.Media
{
    public class SimpleMaterialInformation
    {
        private int fvl;

        public int StructureOffset
        {
            get
            {
                return fvl;
            }
            set
            {
                fvl = value;
            }
        }
    }
}
