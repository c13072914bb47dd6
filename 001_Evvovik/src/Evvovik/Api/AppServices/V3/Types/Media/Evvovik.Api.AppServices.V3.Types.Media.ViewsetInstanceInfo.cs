/*
 * Carries one viewset instance as plain data: a descriptor, a width and height as doubles, and an
 * array of viewbox instances. Each value sits in a field behind a property that reads or writes it
 * directly, with no validation or copying.
 */
namespace Evvovik.Api.AppServices.V3.Types.Media
{
    public class ViewsetInstanceInfo
    {
        private DescriptorInfo descriptorInfo;
        private double width;
        private double height;
        private ViewboxInstanceInfo[] viewboxes;

        public DescriptorInfo DescriptorInfo
        {
            get
            {
                return descriptorInfo;
            }
            set
            {
                descriptorInfo = value;
            }
        }

        public double Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }

        public double Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
            }
        }

        /// <summary>
        /// The getter returns the same array reference that was set, so changing its elements
        /// changes this object. Null is accepted and kept.
        /// </summary>
        public ViewboxInstanceInfo[] Viewboxes
        {
            get
            {
                return viewboxes;
            }
            set
            {
                viewboxes = value;
            }
        }

        public ViewsetInstanceInfo()
          : base()
        {
        }
    }
}
