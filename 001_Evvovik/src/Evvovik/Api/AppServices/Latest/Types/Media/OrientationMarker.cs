/*
 * Pairs a left/right marker text with its logical placement in two dimensions.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    using System.Runtime.CompilerServices;

    public class OrientationMarker
    {
        private string lrMark;
        private Alignment2D logicalPosition;

        /// <summary>
        /// Leaves LRMark null and LogicalPosition at its type's default until a caller sets them.
        /// </summary>
        public OrientationMarker()
        {
        }

        /// <summary>
        /// Any string is accepted, including null or empty, since the setter stores it without
        /// checks.
        /// </summary>
        public string LRMark
        {
            get
            {
                return this.lrMark;
            }
            set
            {
                this.lrMark = value;
            }
        }

        public Alignment2D LogicalPosition
        {
            get
            {
                return this.logicalPosition;
            }
            set
            {
                this.logicalPosition = value;
            }
        }
    }
}
