/*
 * Describes one viewbox as a Left/Top/Width/Height rectangle of doubles, plus an optional image
 * link, anatomic region names, a desired media descriptor, a sensor orientation and an integer
 * order position. Every member is a plain stored value with no validation, so overlapping
 * rectangles, negative sizes or repeated OrderPosition values are accepted as given. The
 * constructor's empty-array default is the only behaviour beyond storing values.
 */
namespace Evvovik.Api.AppServices.V5.Types.Media
{
    public class ViewboxInstanceInfo
    {
        private double fvs;

        private double fvt;

        private double fvu;

        private double fvv;

        /// <summary>
        /// Nullable, so null marks that no image is linked, distinct from every Guid value.
        /// </summary>
        private System.Guid? fvw;

        /// <summary>
        /// The getter hands back the stored array itself, so a caller that changes an element
        /// changes this object's regions too.
        /// </summary>
        private string[] fvx;

        private DescriptorInfo fvy;

        private IntraoralSensorOrientation fvz;

        private int fwa;

        public double Width
        {
            get
            {
                return fvs;
            }
            set
            {
                fvs = value;
            }
        }

        public double Height
        {
            get
            {
                return fvt;
            }
            set
            {
                fvt = value;
            }
        }

        public double Left
        {
            get
            {
                return fvu;
            }
            set
            {
                fvu = value;
            }
        }

        public double Top
        {
            get
            {
                return fvv;
            }
            set
            {
                fvv = value;
            }
        }

        public System.Guid? AssociatedImage
        {
            get
            {
                return fvw;
            }
            set
            {
                fvw = value;
            }
        }

        public string[] AnatomicRegions
        {
            get
            {
                return fvx;
            }
            set
            {
                fvx = value;
            }
        }

        public DescriptorInfo DesiredMediaDescriptor
        {
            get
            {
                return fvy;
            }
            set
            {
                fvy = value;
            }
        }

        public IntraoralSensorOrientation SensorOrientation
        {
            get
            {
                return fvz;
            }
            set
            {
                fvz = value;
            }
        }

        public int OrderPosition
        {
            get
            {
                return fwa;
            }
            set
            {
                fwa = value;
            }
        }

        /// <summary>
        /// Starts AnatomicRegions as an empty array so reading its Length works before any
        /// assignment; a later setter call can still put null here.
        /// </summary>
        public ViewboxInstanceInfo()
        {
            AnatomicRegions = new string[0];
        }
    }
}
