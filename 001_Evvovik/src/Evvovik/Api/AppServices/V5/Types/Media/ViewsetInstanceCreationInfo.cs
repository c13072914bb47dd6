/*
 * Bundles a patient id, an order id, a descriptor logical name, an overall Width and Height, and
 * an array of ViewboxInstanceInfo entries. Nothing here checks that the viewboxes fit inside Width
 * and Height.
 */
namespace Evvovik.Api.AppServices.V5.Types.Media
{
    public class ViewsetInstanceCreationInfo
    {
        /// <summary>
        /// PatientId and OrderId are non-nullable Guids, so unlike AssociatedImage they have no
        /// null state to mark a missing id.
        /// </summary>
        private System.Guid fwk;

        private System.Guid fwl;

        private string fwm;

        private double fwn;

        private double fwo;

        /// <summary>
        /// No constructor fills this, so Viewboxes is null until set; the array is kept by
        /// reference, so later changes to its elements show through.
        /// </summary>
        private ViewboxInstanceInfo[] fwp;

        public System.Guid PatientId
        {
            get
            {
                return fwk;
            }
            set
            {
                fwk = value;
            }
        }

        public System.Guid OrderId
        {
            get
            {
                return fwl;
            }
            set
            {
                fwl = value;
            }
        }

        public string DescriptorLogicalName
        {
            get
            {
                return fwm;
            }
            set
            {
                fwm = value;
            }
        }

        public double Width
        {
            get
            {
                return fwn;
            }
            set
            {
                fwn = value;
            }
        }

        public double Height
        {
            get
            {
                return fwo;
            }
            set
            {
                fwo = value;
            }
        }

        public ViewboxInstanceInfo[] Viewboxes
        {
            get
            {
                return fwp;
            }
            set
            {
                fwp = value;
            }
        }
    }
}
