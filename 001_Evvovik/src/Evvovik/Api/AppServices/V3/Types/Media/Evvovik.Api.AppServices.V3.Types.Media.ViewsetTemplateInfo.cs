/*
 * Describes a viewset template with the same shape as the instance type: a descriptor, a width and
 * height, and template viewboxes, held in fields behind pass-through properties that do no
 * validation.
 */
namespace Evvovik.Api.AppServices.V3.Types.Media
{
    public class ViewsetTemplateInfo
    {
        private DescriptorInfo descriptorInfo;
        private double width;
        private double height;
        private ViewboxTemplateInfo[] viewboxes;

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

        /// <summary>
        /// Width and Height are independent doubles; nothing here keeps them positive or relates
        /// them to the sizes of the viewboxes.
        /// </summary>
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

        public ViewboxTemplateInfo[] Viewboxes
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

        public ViewsetTemplateInfo()
          : base()
        {
        }
    }
}
