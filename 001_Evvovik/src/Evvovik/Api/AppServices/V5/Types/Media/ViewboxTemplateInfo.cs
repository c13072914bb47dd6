/*
 * Mirrors ViewboxInstanceInfo's rectangle, order position, descriptor, region and orientation
 * fields but has no AssociatedImage member. All values are stored unchecked, so Width and Height
 * may be zero, negative or NaN.
 */
namespace Evvovik.Api.AppServices.V5.Types.Media
{
    public class ViewboxTemplateInfo
    {
        private double fwc;

        private double fwd;

        private double fwe;

        private double fwf;

        /// <summary>
        /// Defaults to zero, and nothing here stops two templates from holding the same position.
        /// </summary>
        private int fwg;

        private DescriptorInfo fwh;

        /// <summary>
        /// Unlike ViewboxInstanceInfo there is no constructor default, so AnatomicRegions stays
        /// null until set and any code reading its Length must handle null.
        /// </summary>
        private string[] fwi;

        private IntraoralSensorOrientation fwj;

        public double Width
        {
            get
            {
                return fwc;
            }
            set
            {
                fwc = value;
            }
        }

        public double Height
        {
            get
            {
                return fwd;
            }
            set
            {
                fwd = value;
            }
        }

        public double Left
        {
            get
            {
                return fwe;
            }
            set
            {
                fwe = value;
            }
        }

        public double Top
        {
            get
            {
                return fwf;
            }
            set
            {
                fwf = value;
            }
        }

        public int OrderPosition
        {
            get
            {
                return fwg;
            }
            set
            {
                fwg = value;
            }
        }

        public DescriptorInfo DesiredMediaDescriptor
        {
            get
            {
                return fwh;
            }
            set
            {
                fwh = value;
            }
        }

        public string[] AnatomicRegions
        {
            get
            {
                return fwi;
            }
            set
            {
                fwi = value;
            }
        }

        public IntraoralSensorOrientation SensorOrientation
        {
            get
            {
                return fwj;
            }
            set
            {
                fwj = value;
            }
        }
    }
}
